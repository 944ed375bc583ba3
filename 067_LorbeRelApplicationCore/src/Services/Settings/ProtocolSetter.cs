namespace LorbeRel.Application.Core.Services.Settings
{
    using LorbeRel.Core.Interfaces.AutoConnect;
    using LorbeRel.Core.Interfaces.Settings;
    using LorbeRel.Core.Models.Settings;
    using LorbeRel.Core.Models.Vpn;

    public class ProtocolSetter : IProtocolSetter
    {
        private readonly IAppSettingsManager _appSettingsManager;
        private readonly IAutoConnector _autoConnector;

        public ProtocolSetter(
            IAppSettingsManager appSettingsManager,
            IAutoConnector autoConnector)
        {
            _appSettingsManager = appSettingsManager;
            _autoConnector = autoConnector;
        }

        public void SetConnectionProtocol(ConnectionProtocol connectionProtocol)
        {
            switch (connectionProtocol)
            {
                case ConnectionProtocol.PreferUdpForStreaming:
                case ConnectionProtocol.PreferTcpForMoreStability:
                    _appSettingsManager.SetVpnObfuscationProtocol(false);
                    _appSettingsManager.SetProtocol(VpnProtocol.LegacyCalroRio);
                    break;
                case ConnectionProtocol.Udp:
                    _appSettingsManager.SetVpnObfuscationProtocol(false);
                    _appSettingsManager.EnableVpnProtocolByFamily(VpnProtocol.OpenVpn);
                    break;
                case ConnectionProtocol.Tcp:
                    _appSettingsManager.EnableVpnProtocolByFamily(VpnProtocol.Tcp);
                    break;
            }

            // Runs for every value, including values with no case above, which change nothing
            // else.
            _appSettingsManager.SetConnectionProtocol(connectionProtocol);
        }
    }
}
