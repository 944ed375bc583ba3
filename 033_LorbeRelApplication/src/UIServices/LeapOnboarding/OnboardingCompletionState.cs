/*
 * Lets code wait until onboarding is finished, using a handler completion waiter keyed by one
 * shared id. Handle releases that id when the completion notification arrives.
 * WaitForOnboardingCompletionAsync awaits the same id and returns true once the wait completes, or
 * false if it is canceled or fails. If the release or the wait throws, other than a
 * TaskCanceledException while waiting, the OnboardingCompleted flag is saved to settings instead.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Shell.Abstractions.Startup;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Notifications.LeapOnboarding;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.UIServices.LeapOnboarding;

/// <summary>
/// Releases the onboarding wait when completion is announced (the onboarding screens publish 036's
/// message, not this namespace's copy), and otherwise records completion in settings if the signal fails.
/// </summary>
public class OnboardingCompletionState : IEventHandler<global::LorbeRel.Core.Models.Notifications.LeapOnboarding.LeapOnboardingCompleted>
{
    /// <summary>
    /// Static, so every instance shares this id and the handler's release reaches the same wait; a
    /// new id is generated each time the process starts.
    /// </summary>
    private static readonly Guid _waitId = Guid.NewGuid();

    private readonly ILogger<OnboardingScreenHandler> _logger;
    private readonly IHandlerCompletionWaiter _handlerCompletionWaiter;
    private readonly IAppSettingsManager _settings;

    public OnboardingCompletionState(
        ILogger<OnboardingScreenHandler> logger,
        IHandlerCompletionWaiter handlerCompletionWaiter,
        IAppSettingsManager settings)
    {
        _logger = logger;
        _handlerCompletionWaiter = handlerCompletionWaiter;
        _settings = settings;
    }

    public Task Handle(global::LorbeRel.Core.Models.Notifications.LeapOnboarding.LeapOnboardingCompleted notification, CancellationToken cancellationToken)
    {
        try
        {
            _handlerCompletionWaiter.Release(_waitId);
            _logger.LogInformation("Onboarding completed.");
        }
        catch (Exception ex)
        {
            // The settings flag is the fallback when the release throws; the exception is logged,
            // not rethrown, so the handler still returns a completed task.
            _settings.Save(x => x.OnboardingCompleted = true);
            _logger.LogError(ex, "Failed to signal onboarding completion.");
        }

        return Task.CompletedTask;
    }

    public async Task<bool> WaitForOnboardingCompletionAsync(CancellationToken cancellationToken)
    {
        try
        {
            await _handlerCompletionWaiter.Wait(_waitId, cancellationToken).ConfigureAwait(false);
            return true;
        }
        catch (TaskCanceledException ex)
        {
            _logger.LogWarning(ex, "Waiting for onboarding to be completed was canceled");
            return false;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed while waiting for onboarding completion.");
            _settings.Save(x => x.OnboardingCompleted = true);
            return false;
        }
        finally
        {
            // Runs after every outcome, including cancellation and failure, and releases the same
            // id the wait used.
            _handlerCompletionWaiter.Release(_waitId);
        }
    }
}
