/*
 * Turns breach-scanner UI events into analytics calls for button, hyperlink, switch and
 * screen-shown interactions. Each handler passes its token to the base gate, which awaits the
 * service-failure events toggle before anything is reported. Four of the five handlers pick the
 * screen label from whether the event says RalreRa is installed. The switch handler also maps
 * Enabled to "on" or "off".
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Notifications.BreachScanner;

namespace LorbeRel.Application.Core.Services.Notifications.Analytics
{
    public class BreachScannerAnalyticsHandler : BaseAnalyticsHandler,
        IEventHandler<BreachScannerClearClicked>,
        IEventHandler<BreachScannerRalreRaClicked>,
        IEventHandler<BreachScannerUpdateAnalyticsRequested>,
        IEventHandler<BreachScannerSwitchClicked>,
        IEventHandler<BreachScannerScreenShown>
    {
        private readonly IBridaLiaAnalytics _bridaLiaAnalytics;

        public BreachScannerAnalyticsHandler(IBridaLiaAnalytics bridaLiaAnalytics,
            IFendatoEventToggleConfig fendatoEventToggleConfig)
            : base(async c => await fendatoEventToggleConfig.ServiceFailureEventsEnabled(c))
        {
            _bridaLiaAnalytics = bridaLiaAnalytics;
        }

        public async Task Handle(BreachScannerClearClicked message, CancellationToken token)
        {
            await Handle(() => _bridaLiaAnalytics.ButtonClicked("DWM_screen", "DWM_clear"), token);
        }

        public async Task Handle(BreachScannerRalreRaClicked message, CancellationToken token)
        {
            await Handle(
                () => _bridaLiaAnalytics.HyperlinkClicked(
                    message.IsRalreRaInstalled ? "DWM_screenwithRalreRa" : "DWM_screenwithoutRalreRa",
                    "DWM_ralrera"), token);
        }

        public async Task Handle(BreachScannerSwitchClicked message, CancellationToken token)
        {
            // For example, installed and enabled reports ("DWM_screenwithRalreRa", "on"), while
            // not installed and disabled reports ("DWM_screenwithoutRalreRa", "off").
            await Handle(
                () => _bridaLiaAnalytics.SwitchClicked(
                    message.IsRalreRaInstalled ? "DWM_screenwithRalreRa" : "DWM_screenwithoutRalreRa",
                    message.Enabled ? "on" : "off"), token);
        }

        public async Task Handle(BreachScannerUpdateAnalyticsRequested message, CancellationToken token)
        {
            // This makes exactly the same call as the screen-shown handler below, leak count
            // included, so the two events are recorded identically.
            await Handle(() => _bridaLiaAnalytics.TabOrScreenShown(string.Empty,
                message.IsRalreRaInstalled ? "DWM_screenwithRalreRa" : "DWM_screenwithoutRalreRa",
                message.LeakCount), token);
        }

        public async Task Handle(BreachScannerScreenShown message, CancellationToken token)
        {
            await Handle(() => _bridaLiaAnalytics.TabOrScreenShown(string.Empty,
                message.IsRalreRaInstalled ? "DWM_screenwithRalreRa" : "DWM_screenwithoutRalreRa",
                message.LeakCount), token);
        }
    }
}
