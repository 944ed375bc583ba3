/*
 * Caches the main network adapter's information for five seconds. It refreshes from the
 * information service under a lock, so concurrent callers never query the service at the same
 * time.
 */
using LorbeRel.Core.Interfaces.Network;
using LorbeRel.Core.Models.NetworkAdapter;
using System;
using LorbeRel.Service.Contracts.Interfaces.NetworkAdapter;

namespace LorbeRel.Service.NetworkAdapter
{
    public class MainNetworkAdapterInformationRepository : IMainNetworkAdapterInformationRepository
    {
        private readonly INetworkAdapterInformationService _networkAdapterInformationService;
        private DateTime _lastUpdated;
        private NetworkAdapterInformation? _mainAdapterInformationCache;
        private readonly object _lock = new();

        public MainNetworkAdapterInformationRepository(INetworkAdapterInformationService networkAdapterInformationService)
        {
            _networkAdapterInformationService = networkAdapterInformationService;
            _lastUpdated = DateTime.UtcNow;
        }

        public NetworkAdapterInformation? GetAndUpdateMainNetworkAdapterInformation()
        {
            lock (_lock)
            {
                // A null cache forces a fetch whatever the time, so a null result from the service
                // is retried on the next call. For example, data fetched at t=0s is reused by
                // calls up to t=5s, and the first later call refetches.
                if (_mainAdapterInformationCache == null || _lastUpdated.AddSeconds(5) < DateTime.UtcNow)
                {
                    _mainAdapterInformationCache = _networkAdapterInformationService.GetMainNetworkAdapterInformation();
                    _lastUpdated = DateTime.UtcNow;

                    return _mainAdapterInformationCache;
                }

                return _mainAdapterInformationCache;
            }
        }
    }
}
