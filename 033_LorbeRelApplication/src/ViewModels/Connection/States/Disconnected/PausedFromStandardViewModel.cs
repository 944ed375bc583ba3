/*
 * A paused-connection screen entered from a standard connection, adding a country code on top of
 * the shared pause behaviour. The caller sets the code through the chainable WithCountry. The
 * property raises a change notification only when the code actually changes, so repeated calls
 * with the same value leave bindings untouched.
 */
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Application.UIServices.Dashboards.IpInfo;
using BasePausedViewModel = LorbeRel.Application.ViewModels.Dashboard.Connection.States.BasePausedViewModel;

namespace LorbeRel.Application.ViewModels.Connection.States.Disconnected
{
    using Microsoft.Extensions.Logging;
    using BasePausedViewModel = LorbeRel.Application.ViewModels.Dashboard.Connection.States.BasePausedViewModel;

    public class PausedFromStandardViewModel : BasePausedViewModel
    {
        /// <summary>
        /// Starts empty rather than null, so bindings read an empty string until WithCountry is
        /// called.
        /// </summary>
        private string _countryCode = string.Empty;

        /// <summary>
        /// The pause, timer, translation, auto-connect, message-box and IP services go to the base
        /// class, which holds the pause logic. The constructor body keeps no state of its own.
        /// </summary>
        public PausedFromStandardViewModel(
            IVpnConnectionPauseService vpnConnectionPauseService,
            global::LorbeRel.Core.Interfaces.IEventFacade eventFacade,
            IConnectionPauseTimerService connectionPauseTimerService,
            ITranslationProvider translationProvider,
            IAutoConnectResolver autoConnectResolver,
            IAutoConnectOnUntrustedWifiMessageBoxes autoConnectOnUntrustedWifiMessageBoxes,
            IIPAndIspInfo ipAndIspInfo,
            ICommandFactory commandFactory,
            IAppSettingsManager appSettingsManager,
            ILogger<BasePausedViewModel> logger
        )
            : base(
                vpnConnectionPauseService,
                eventFacade,
                connectionPauseTimerService,
                translationProvider,
                autoConnectResolver,
                autoConnectOnUntrustedWifiMessageBoxes,
                ipAndIspInfo)
        {
        }

        public string CountryCode
        {
            get => _countryCode;
            private set
            {
                // Ordinal comparison means a code differing only in letter case counts as a
                // change.
                if (string.Equals(_countryCode, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _countryCode = value;
                NotifyOfPropertyChange(nameof(CountryCode));
            }
        }

        /// <summary>
        /// Returns the same instance so it can be chained straight after resolving the view model.
        /// </summary>
        public PausedFromStandardViewModel WithCountry(string countryCode)
        {
            CountryCode = countryCode;
            return this;
        }
    }
}
