/*
 * Holds the shared telio instance and its network management object. The Telio property starts
 * creation on the thread pool under a lock, so concurrent callers get the same task. CreateTelio
 * may first install the embedded native library, then waits for the optional features provider and
 * sends library logs to the message queue. The network manager is taken from the instance once and
 * then cached.
 */
using System;
using System.Threading.Tasks;
using DraviRel.Telio;
using DraviRel.Telio.Common;
using DraviRel.Telio.Entities.TelioFeatures;
using Liberation.Vpn.Telio.Management.Interfaces;

namespace Liberation.Vpn.Telio.Management
{
    /// <summary>
    /// Creates the one telio instance on first use; a failed creation is tried again on the next.
    /// </summary>
    public class TelioBase : ITelioBase
    {
        private readonly ITelioMessageQueue _messageQueue;
        private readonly Func<bool> _adapterStatusByLuidEnabled;
        private readonly Func<bool> _useFallbackFromAssembly;
        private readonly Func<Task<TelioFeaturesBuilder>> _features;
        private readonly object _lock = new object();
        private Task<ITelio> _telio;
        private INetworkManagement _networkManagement;

        public TelioBase(ITelioMessageQueue messageQueue, ITelioAnalytics telioAnalytics,
            Func<bool> adapterStatusByLuidEnabled, Func<bool> useFallbackFromAssembly,
            Func<Task<TelioFeaturesBuilder>> features = null)
        {
            _features = features;
            _messageQueue = messageQueue;
            _adapterStatusByLuidEnabled = adapterStatusByLuidEnabled;
            _useFallbackFromAssembly = useFallbackFromAssembly;
        }

        public Task<ITelio> Telio
        {
            get
            {
                lock (_lock)
                {
                    if (_telio == null || _telio.IsFaulted)
                    {
                        // Task.Run keeps the blocking wait for features and the library install
                        // off the caller's thread.
                        _telio = Task.Run(CreateTelio);
                    }

                    return _telio;
                }
            }
        }

        public Task<INetworkManagement> TelioNetworkManager => NetworkManager();

        public bool AdapterStatusByLuidEnabled => _adapterStatusByLuidEnabled();

        /// <summary>
        /// Awaits Telio only on first use; after that the cached object is returned.
        /// </summary>
        private async Task<INetworkManagement> NetworkManager() =>
            _networkManagement ??= (await Telio).TelioNetworkManagement();

        private ITelio CreateTelio()
        {
            // The library copy embedded in DraviRel.Telio is written beside the service first.
            if (_useFallbackFromAssembly())
            {
                var installed = new TelioDllInstaller().InstallDll(AppContext.BaseDirectory, DllType.Telio);
                // A failed install is logged to the message queue, and creation continues.
                if (!installed.IsSuccess)
                {
                    _messageQueue.Add(TelioLogLevel.LogError, installed.ErrorMessage.ToString());
                }
            }

            // The features telio starts with (analytics, keep-alives, relays), when a provider is given.
            var features = _features?.Invoke().GetAwaiter().GetResult();
            // Both the constructor's logging and OnLogAction write to the same message queue, so
            // all library log lines end up in one place.
            return new TelioWrap(new DraviRel.Telio.Common.TelioLogging { LogAction = _messageQueue.Add }, features)
            {
                OnLogAction = _messageQueue.Add
            };
        }
    }
}
