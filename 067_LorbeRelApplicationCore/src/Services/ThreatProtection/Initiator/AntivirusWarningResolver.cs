/*
 * Decides whether a threat protection start may go ahead when an antivirus is present. When no
 * antivirus is detected it answers true at once; otherwise it shows a yes/no dialog and answers
 * with the user's choice. Showing the dialog is reported to analytics, and a yes answer is
 * reported as well.
 */
using System.Threading.Tasks;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Interfaces.ThreatProtection.Initiator;
using LorbeRel.Infrastructure.ThreatProtection.Interfaces;
using LorbeRel.Resources;

namespace LorbeRel.Application.Core.Services.ThreatProtection.Initiator
{
    public class AntivirusWarningResolver : IAntivirusWarningResolver
    {
        private readonly IThreatProtectionAntivirusDetector _antivirusDetector;
        private readonly IMessageBoxesHandler _messageBoxHandler;
        private readonly IThreatProtectionAnalytics _analytics;

        public AntivirusWarningResolver(
            IMessageBoxesHandler messageBoxHandler,
            IThreatProtectionAntivirusDetector antivirusDetector,
            IThreatProtectionAnalytics analytics)
        {
            _messageBoxHandler = messageBoxHandler;
            _antivirusDetector = antivirusDetector;
            _analytics = analytics;
        }

        public async Task<bool> SuccessfullyResolveAntivirusWarning()
        {
            // The detector is checked first and short-circuits the call, so the dialog appears
            // only when an antivirus is found; a no answer then yields false.
            return !_antivirusDetector.IsAntivirusFound() || await ShowContinuePrompt();
        }

        private async Task<bool> ShowContinuePrompt()
        {
            var result = await _messageBoxHandler.ShowYesNoDialog(
                TranslationKeys._7FA7_F76D.GetValue(),
                TranslationKeys._0836_77CE.GetValue(),
                TranslationKeys.C678_60E3.GetValue(),
                TranslationKeys.E44D_1EA2.GetValue());

            // Sent after the dialog returns, whatever the answer; only a yes adds the button-click
            // event below.
            _analytics.TabOrScreenShowed(string.Empty, "threat_protection_antivirus_warning");

            if (result)
            {
                _analytics.ButtonClicked("threat_protection_antivirus_warning", "threat_protection_antivirus_warning");
            }

            return result;
        }
    }
}
