/*
 * Keeps the user's current location and raises LocationChanged when it refreshes it. A refresh
 * happens only when the VPN reports Disconnected or its status cannot be read. It fetches the
 * location with a three-second timeout, saves it to the repository, then updates CurrentLocation
 * and notifies subscribers.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Interfaces.Location;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Application.Core.Services.UserSession
{
    public class LocationUpdater : ILocationUpdater
    {
        private readonly ILocationRepository _locationRepository;
        private readonly IVpnConnectionService _vpnConnectionService;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        /// <summary>
        /// Holds a DefaultLocation until the first refresh completes.
        /// </summary>
        public Location CurrentLocation { get; private set; } = new DefaultLocation();
        public event EventHandler<Location> LocationChanged;

        public LocationUpdater(
            ILocationRepository locationRepository,
            IVpnConnectionService vpnConnectionService)
        {
            _locationRepository = locationRepository;
            _vpnConnectionService = vpnConnectionService;
            // The task is not awaited, so the constructor returns before the first fetch finishes.
            UpdateLocation();
        }

        public async Task UpdateLocation()
        {
            var vpnState = VpnState.Disconnected;
            try
            {
                var vpnStatus = await _vpnConnectionService.Status(false);
                vpnState = vpnStatus.State;
            }
            catch
            {
                // A failed status query counts as disconnected, so the location is still
                // refreshed.
                vpnState = VpnState.Disconnected;
            }

            if (vpnState == VpnState.Disconnected)
            {
                var cancellationSource = new CancellationTokenSource(TimeSpan.FromSeconds(3));
                var location = await _locationRepository.Get(cancellationSource.Token);

                _locationRepository.Save(location);
                CurrentLocation = location;
                LocationChanged?.Invoke(this, location);
            }
        }
    }
}
