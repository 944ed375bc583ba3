/*
 * Holds the dashboard state for an automatic connection to a regular server that is still in
 * progress. It carries the country code and server name set through the chaining methods
 * WithCountry and WithServer. Cancel publishes the cancel events first, and a true result from the
 * untrusted-Wi-Fi message box ends it there. Only otherwise is the disconnect requested through
 * the base class.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.AutoConnect;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

namespace LorbeRel.Application.ViewModels.Dashboard.Connection.States
{
    public class AutoConnectingToStandardViewModel : BaseConnectingViewModel
    {
        private readonly IAutoConnectOnUntrustedWifiMessageBoxes _autoConnectOnUntrustedWifiMessageBoxes;

        /// <summary>
        /// Both setters compare ordinally and notify only on a real change, so calling WithCountry
        /// again with the same code causes no UI refresh.
        /// </summary>
        public string CountryCode
        {
            get => _countryCode;
            private set
            {
                if (string.Equals(_countryCode, value, StringComparison.Ordinal))
                {
                    return;
                }

                _countryCode = value;
                NotifyOfPropertyChange(nameof(CountryCode));
            }
        }
        public string ServerName
        {
            get => _serverName;
            private set
            {
                if (string.Equals(_serverName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _serverName = value;
                NotifyOfPropertyChange(nameof(ServerName));
            }
        }

        private string _countryCode = string.Empty;
        private string _serverName = string.Empty;

        public AutoConnectingToStandardViewModel(IEventFacade eventFacade,
            IVpnConnectionController vpnConnectionController,
            IAutoConnectOnUntrustedWifiMessageBoxes autoConnectOnUntrustedWifiMessageBoxes)
            : base(eventFacade, vpnConnectionController)
        {
            _autoConnectOnUntrustedWifiMessageBoxes = autoConnectOnUntrustedWifiMessageBoxes;
        }

        /// <summary>
        /// Both With methods return this so they can be chained in either order before the screen
        /// is shown.
        /// </summary>
        public AutoConnectingToStandardViewModel WithServer(string serverName)
        {
            ServerName = serverName;
            return this;
        }
        public AutoConnectingToStandardViewModel WithCountry(string countryCode)
        {
            CountryCode = countryCode;
            return this;
        }

        /// <summary>
        /// Overrides the base Cancel to put the message-box check between the two base steps. A
        /// true result returns without calling InitiateCancel.
        /// </summary>
        public override async Task Cancel()
        {
            NotifyOfCancelClick();
            if (await _autoConnectOnUntrustedWifiMessageBoxes.ShowDisableAutoConnectOnUntrustedMessage())
            {
                return;
            }

            await InitiateCancel();
        }
    }
}
