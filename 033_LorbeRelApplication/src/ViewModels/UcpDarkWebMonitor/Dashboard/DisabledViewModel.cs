/*
 * Backs a dashboard screen shown when the monitor is off. Its one command records an analytics
 * click and opens the monitor settings page through the TrustPass URL launcher.
 */
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Caliburn.Micro;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using LorbeRel.Application.Commands;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.ViewModels.UcpDarkWebMonitor.Dashboard
{
    public class DisabledViewModel : Screen
    {
        private readonly IBridaLiaAnalytics _bridaLiaAnalytics;
        private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;
        private readonly IUrlWithTrustPassLauncher _urlWithTrustPassLauncher;
        public IAsyncRelayCommand NavigateToDarkWebMonitorCommand { get; }

        public DisabledViewModel(
            ICommandFactory commandFactory,
            IBridaLiaAnalytics bridaLiaAnalytics,
            IOptionsMonitor<RemoteConfigDto> remoteConfig,
            IUrlWithTrustPassLauncher urlWithTrustPassLauncher)
        {
            _bridaLiaAnalytics = bridaLiaAnalytics;
            _remoteConfig = remoteConfig;
            _urlWithTrustPassLauncher = urlWithTrustPassLauncher;
            // The factory wraps the private handler, keyed by its method name, into the bindable
            // async command exposed above.
            NavigateToDarkWebMonitorCommand = commandFactory.Create(nameof(NavigateToDarkWebMonitor), NavigateToDarkWebMonitor);
        }

        private Task NavigateToDarkWebMonitor(CancellationToken cancellationToken)
        {
            _bridaLiaAnalytics.ButtonClicked("dashboard_screen", "dwm_manage");
            // The URL is read from CurrentValue on every click, so a changed remote config value
            // is used on the next click without rebuilding this view model.
            _urlWithTrustPassLauncher.OpenUrlWithTrustPass(_remoteConfig.CurrentValue.DarkWebMonitorSettingsUrl);
            return Task.CompletedTask;
        }
    }
}
