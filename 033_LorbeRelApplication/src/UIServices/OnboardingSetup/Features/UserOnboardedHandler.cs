/*
 * Sets the saved OnboardingCompleted flag from launch events: a first launch clears it so
 * onboarding can be shown, and a launch after an update sets it so existing users skip onboarding.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Core.Models.Updates;
using LorbeRel.Shared.Extensions.Autofac;

namespace LorbeRel.Application.UIServices.OnboardingSetup.Features;

[RegisterSingleton]
public class UserOnboardedHandler :
    IEventHandler<AppFirstLaunched>,
    IEventHandler<AppLaunchedAfterUpdate>
{
    private readonly IAppSettingsManager _settings;

    public UserOnboardedHandler(IAppSettingsManager settings)
    {
        _settings = settings;
    }

    public Task Handle(AppFirstLaunched message, CancellationToken cancellationToken)
    {
        _settings.Save(settings => { settings.OnboardingCompleted = false; });
        return Task.CompletedTask;
    }

    public Task Handle(AppLaunchedAfterUpdate notification, CancellationToken cancellationToken)
    {
        // With the flag true, UserOnboardingStateProvider reports the user onboarded, so
        // OnboardingVisibilityConfigurator does not show onboarding.
        _settings.Save(settings => { settings.OnboardingCompleted = true; });
        return Task.CompletedTask;
    }
}
