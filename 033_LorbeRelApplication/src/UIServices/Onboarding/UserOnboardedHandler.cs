/*
 * On the app's first launch, clears the saved onboarding-completed flag so that the visibility
 * checks treat the user as not yet onboarded.
 */
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.UIServices.Onboarding;

public class UserOnboardedHandler : IEventHandler<AppFirstLaunched>
{
    private readonly IAppSettingsManager _settingsManager;

    public UserOnboardedHandler(IAppSettingsManager settingsManager)
        => _settingsManager = settingsManager;

    public Task Handle(AppFirstLaunched message, CancellationToken cancellationToken)
    {
        _settingsManager.Save(settings => settings.OnboardingCompleted = false);

        return Task.CompletedTask;
    }
}
