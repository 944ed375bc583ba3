/*
 * Keeps a completion flag for the security score wizard in app settings. IsCompleted reads it from
 * the current settings, and SetCompleted saves it as true, with no way here to clear it.
 */
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Application.Services.SecurityScore
{
    public class SecurityScoreWizard : LorbeRel.Core.Interfaces.SecurityScore.ISecurityScoreWizard
    {
        private readonly IAppSettingsManager _appSettings;

        public SecurityScoreWizard(IAppSettingsManager appSettings)
        {
            _appSettings = appSettings;
        }

        public bool IsCompleted()
        {
            return _appSettings.Get().SecurityScoreWizardCompleted;
        }

        public void SetCompleted()
        {
            _appSettings.Save(l => l.SecurityScoreWizardCompleted = true);
        }
    }
}
