/*
 * Records city, region and country into both the analytics context and the device context setter,
 * taking them from the API client's IP insight, and only while the VPN status reports
 * Disconnected. The public method checks the VPN state, and SetLocation then makes the request and
 * performs the writes.
 */
using System.Threading;
using System.Threading.Tasks;
using FendaTo.ThreatProtectionApp;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Infrastructure.Api;
using BridaLia.Package.Interfaces;

namespace LorbeRel.Infrastructure.Analytics.ContextInitializers.Helpers
{
    public class LocationContextSetter : ILocationContextSetter
    {
        private readonly IBridaLiaContext _context;
        private readonly IVpnConnection _vpnConnection;
        private readonly IBareLorbeRelApiClient _apiClient;
        private readonly IDeviceContextSetter _deviceContextSetter;

        public LocationContextSetter(IBridaLiaContext context, IVpnConnection vpnConnection,
            IBareLorbeRelApiClient apiClient, IDeviceContextSetter deviceContextSetter)
        {
            _context = context;
            _vpnConnection = vpnConnection;
            _apiClient = apiClient;
            _deviceContextSetter = deviceContextSetter;
        }

        public async Task TrySettingLocation()
        {
            if (_vpnConnection.Status.State == VpnState.Disconnected)
            {
                await SetLocation();
            }
        }

        private async Task SetLocation()
        {
            // This call uses CancellationToken.None, so the request cannot be cancelled from here,
            // and any exception it throws propagates to the caller of TrySettingLocation.
            var ipInsight = await _apiClient.GetIpInsight(null, CancellationToken.None);

            // When Protected is true, the insight is ignored and neither context is changed.
            if (!ipInsight.Protected)
            {
                _context.CurrentStateLocationCity(ipInsight.City);
                _context.CurrentStateLocationCountry(ipInsight.Country);
                _context.CurrentStateLocationRegion(ipInsight.Region);

                _deviceContextSetter.SetLocation(ipInsight.City, ipInsight.Region, ipInsight.Country);
            }
        }
    }
}
