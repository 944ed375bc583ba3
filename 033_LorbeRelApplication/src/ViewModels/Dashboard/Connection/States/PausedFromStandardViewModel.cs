/*
 * A paused-state view model that records a country code on top of BasePausedViewModel, which
 * receives every constructor dependency unchanged. The code starts as an empty string and is set
 * after construction through WithCountry, which returns the same instance so it can be chained
 * onto creation.
 */
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.UIServices.Dashboards.IpInfo;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Models.Internet;

namespace LorbeRel.Application.ViewModels.Dashboard.Connection.States;

public class PausedFromStandardViewModel : BasePausedViewModel
{
    public string CountryCode
    {
        get;
        private set
        {
            // The comparison is ordinal: reassigning the same code, such as "US" then "US", raises
            // nothing, while "us" after "US" is treated as a change and announced.
            if (string.Equals(field, value, StringComparison.Ordinal))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(CountryCode));
        }
    } = string.Empty;

    public PausedFromStandardViewModel(
        IVpnConnectionPauseService vpnConnectionPauseService,
        IEventFacade eventFacade,
        IConnectionPauseTimerService connectionPauseTimerService,
        ITranslationProvider translationProvider,
        IAutoConnectResolver autoConnectResolver,
        IAutoConnectOnUntrustedWifiMessageBoxes autoConnectOnUntrustedWifiMessageBoxes,
        IPAndIspInfo ipAndIspInfo)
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

    public PausedFromStandardViewModel WithCountry(string countryCode)
    {
        CountryCode = countryCode;

        return this;
    }
}
