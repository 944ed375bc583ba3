/*
 * Records onboarding state in response to two launch events. A fresh first launch marks onboarding
 * as not completed, while a launch after an update marks it completed, so users who updated are
 * treated as already onboarded.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Updates;
using LorbeRel.Core.Models.Users;

namespace LorbeRel.Application.UIServices.OldOnboardingSetup;

public class OldUserOnboardedHandler : IEventHandler<AppFirstLaunched>, IEventHandler<AppLaunchedAfterUpdate>
{
    private readonly IAppSettingsManager _settings;

    public OldUserOnboardedHandler(IAppSettingsManager settings) => _settings = settings;

    /// <summary>
    /// Both handlers save synchronously and return an already completed task; the cancellation
    /// token is never read.
    /// </summary>
    public Task Handle(AppFirstLaunched message, CancellationToken cancellationToken)
    {
        _settings.Save(settings => settings.OnboardingCompleted = false);
        return Task.CompletedTask;
    }

    public Task Handle(AppLaunchedAfterUpdate notification, CancellationToken cancellationToken)
    {
        _settings.Save(settings => settings.OnboardingCompleted = true);
        return Task.CompletedTask;
    }
}
