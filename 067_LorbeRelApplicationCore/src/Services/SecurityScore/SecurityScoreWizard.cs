/*
 * Reads and stores a flag in the app settings that records whether the security score wizard was
 * completed. Code here can set the flag but never clears it.
 */
using LorbeRel.Core.Interfaces.SecurityScore;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Application.Core.Services.SecurityScore;

public class SecurityScoreWizard : ISecurityScoreWizard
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
