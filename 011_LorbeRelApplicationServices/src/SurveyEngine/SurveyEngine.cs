/*
 * Decides which survey form, if any, to show after each user journey event, and tracks which form
 * is open and which are waiting. ProcessEvent refreshes the validated config, counts the trigger
 * against every matching form in the state store, then picks the highest-priority form that passed
 * its trigger count, cooldowns and window limits. A form that qualifies while another is open is
 * queued in the session's pending map and rechecked when the open form's close event arrives.
 * Logout clears the session and resets stored state. All three entry points serialize on one
 * semaphore and publish the chosen form only after releasing it.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.ErrorDrain.Types;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using LorbeRel.Application.Services.SurveyEngine.Exceptions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Messages.SurveyEngine;
using LorbeRel.Core.Models.SurveyEngine;
using LorbeRel.Infrastructure.Settings;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using IEventFacade = LorbeRel.Core.Interfaces.IEventFacade;
using LorbeRel.Application.Services.Authentication;
using LogoutSuccess = LorbeRel.Application.Services.Authentication.LogoutSuccess;

namespace LorbeRel.Application.Services.SurveyEngine;

public class SurveyEngine : IUserJourneyFlow,
    IEventHandler<SurveyFormClosed>,
    IEventHandler<LogoutSuccess>
{
    private readonly ISurveysFeatureConfig _surveysFeatureConfig;
    private readonly ISurveyConfigValidator _configValidator;
    private readonly ISurveyStateStore _store;
    private readonly ISurveySession _session;
    private readonly IConsentStatusProvider _consentStatusProvider;
    private readonly ICurrentUser _currentUser;
    private readonly IEventFacade _eventFacade;
    private readonly TimeProvider _timeProvider;
    private readonly ILogger<SurveyEngine> _logger;
    /// <summary>
    /// Non-reentrant gate over the session and the store calls. Anything that waits on it, such as
    /// CloseForm, must run after the holder has released it, or it waits forever.
    /// </summary>
    private readonly SemaphoreSlim _stateLock = new SemaphoreSlim(1, 1);

    public SurveyEngine(
        ISurveysFeatureConfig surveysFeatureConfig,
        ISurveyConfigValidator configValidator,
        ISurveyStateStore store,
        ISurveySession session,
        IConsentStatusProvider consentStatusProvider,
        ICurrentUser currentUser,
        IEventFacade eventFacade,
        TimeProvider timeProvider,
        ILogger<SurveyEngine> logger)
    {
        _surveysFeatureConfig = surveysFeatureConfig;
        _configValidator = configValidator;
        _store = store;
        _session = session;
        _consentStatusProvider = consentStatusProvider;
        _currentUser = currentUser;
        _eventFacade = eventFacade;
        _timeProvider = timeProvider;
        _logger = logger;
    }

    /// <summary>
    /// Only a close of the currently open form frees the slot and promotes a pending form. A close
    /// of any other configured form only records its close time. The pending form is chosen and
    /// marked shown before the closed form's LastClosed is written.
    /// </summary>
    public async Task Handle(SurveyFormClosed notification, CancellationToken cancellationToken)
    {
        SurveyForm? form = null;

        // The wait sits before the try so that a cancelled wait, which never acquired the
        // semaphore, does not reach the Release in finally.
        await _stateLock.WaitAsync(cancellationToken);
        try
        {
            if (notification.FormId == _session.OpenFormId)
            {
                _session.OpenFormId = null;
                form = await ChoosePendingForm();
            }

            if (IsInConfig(notification.FormId))
            {
                await _store.MarkClosed(notification.FormId, _timeProvider.GetUtcNow());
            }
        }
        catch (Exception e)
        {
            // Failures are logged and swallowed, so the event publisher never sees them. Store
            // exceptions already derive from SurveyEngineException and are logged as they are.
            var wrappedException = e is SurveyEngineException
                ? e
                : new SurveyEngineException($"Failed to process closed form '{notification.FormId}'.", e).StampStackTrace();

            _logger.LogErrorReport(wrappedException, "Survey engine: Failed to process closed form {FormId}", notification.FormId);
        }
        finally
        {
            _stateLock.Release();
        }

        // Runs after Release because a failed publish re-enters the lock through CloseForm.
        await PublishSelectedForm(form);
    }

    /// <summary>
    /// Logout keeps Config and FeatureEnabled but drops the open and pending forms. Reset with a
    /// null Config writes an empty state; otherwise it writes fresh entries for every configured
    /// feature and form, discarding counters and prompt history.
    /// </summary>
    public async Task Handle(LogoutSuccess notification, CancellationToken cancellationToken)
    {
        await _stateLock.WaitAsync(cancellationToken);
        try
        {
            _session.OpenFormId = null;
            _session.PendingForms.Clear();
            await _store.Reset(_session.Config);
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, "Survey engine: Failed to reset survey state on logout");
        }
        finally
        {
            _stateLock.Release();
        }
    }

    public async Task ProcessEvent(string userJourneyEventName, CancellationToken cancellationToken)
    {
        SurveyForm? form = null;

        await _stateLock.WaitAsync(cancellationToken);
        try
        {
            // The config is refreshed on every event, so a disabled feature or a changed config
            // takes effect before the trigger is matched.
            await RefreshConfig(cancellationToken);
            form = await ChooseTriggeredForm(userJourneyEventName);
        }
        catch (Exception e)
        {
            var wrappedException = e is SurveyEngineException
                ? e
                : new SurveyEngineException($"Failed to process trigger '{userJourneyEventName}'.", e).StampStackTrace();

            _logger.LogErrorReport(wrappedException, "Survey engine: Failed to process trigger {Trigger}", userJourneyEventName);
        }
        finally
        {
            _stateLock.Release();
        }

        // Published outside the lock, after the form counters are persisted.
        await PublishSelectedForm(form);
    }

    private async Task RefreshConfig(CancellationToken cancellationToken)
    {
        // ProcessSurveys is only called when the feature is enabled, and a null result also counts
        // as disabled. When disabled, the previous Config stays in the session, but
        // TryGetActiveConfig rejects it through FeatureEnabled.
        var config = await _surveysFeatureConfig.IsSurveysFeatureEnabled(cancellationToken)
            ? _configValidator.ProcessSurveys(await _surveysFeatureConfig.GetSurveysConfig(cancellationToken))
            : null;

        _session.FeatureEnabled = config is not null;
        // Reconciliation runs only when the validator returns a different instance from the one
        // held; the same reference is treated as unchanged config.
        if (config is null || ReferenceEquals(config, _session.Config))
        {
            return;
        }

        // The store is reconciled before the session adopts the config, so if Reconcile throws,
        // the old config stays and the next event tries again.
        await _store.Reconcile(config);
        _session.Config = config;

        // Pending entries for forms no longer in the config are removed. ToList copies the keys
        // because the dictionary is changed inside the loop.
        foreach (var formId in _session.PendingForms.Keys.Where(id => !IsInConfig(id)).ToList())
        {
            _session.PendingForms.Remove(formId);
        }
    }

    private async Task<SurveyForm?> ChooseTriggeredForm(string trigger)
    {
        if (!TryGetActiveConfig(out var config))
        {
            return null;
        }

        // Only forms of enabled features are matched, and every match is counted, not just the one
        // that may be shown.
        var matches = EnabledForms(config)
            .Where(match => match.Form.Triggers.Contains(trigger))
            .ToList();
        if (matches.Count == 0)
        {
            return null;
        }

        foreach (var match in matches)
        {
            // Each increment is its own read-modify-write in the store, and the state is reloaded
            // afterwards to see the new counts.
            await _store.IncrementTriggerCount(match.Form.Id);
        }

        var state = await _store.Load();
        var triggerMatches = matches
            .Where(match => ReachedTriggerCount(match.Form, state))
            .ToList();

        if (_session.OpenFormId is not null)
        {
            // A form that reached its trigger while another form is open
            // is waiting for that form to close.
            foreach (var match in triggerMatches.Where(match => match.Form.Id != _session.OpenFormId))
            {
                // TryAdd keeps the trigger of the first qualifying event for a form that is
                // already waiting.
                _session.PendingForms.TryAdd(match.Form.Id, trigger);
            }

            return null;
        }

        var now = _timeProvider.GetUtcNow();
        var candidates = GetAllowedCandidates(config, triggerMatches, state, now);
        // The first candidate wins, after the priority and recency ordering in
        // GetAllowedCandidates.
        return candidates.Count == 0
            ? null
            : await MarkFormShown(candidates[0], trigger, now);
    }

    /// <summary>
    /// Waiting forms are rechecked against the current state and time, not the state at the moment
    /// they were queued.
    /// </summary>
    private async Task<SurveyForm?> ChoosePendingForm()
    {
        // Without an active config, for example after consent is withdrawn, the queue is discarded
        // rather than kept.
        if (_session.PendingForms.Count == 0 || !TryGetActiveConfig(out var config))
        {
            _session.PendingForms.Clear();
            return null;
        }

        var state = await _store.Load();
        var now = _timeProvider.GetUtcNow();
        var candidates = GetAllowedCandidates(
            config,
            EnabledForms(config).Where(match => _session.PendingForms.ContainsKey(match.Form.Id)),
            state,
            now);

        // Pending forms that fail a check now, or whose feature was disabled, are dropped instead
        // of waiting for a later close. Remaining candidates stay queued, and the chosen one is
        // removed by MarkFormShown.
        foreach (var staleFormId in _session.PendingForms.Keys.Except(candidates.Select(match => match.Form.Id)).ToList())
        {
            _session.PendingForms.Remove(staleFormId);
        }

        return candidates.Count == 0
            ? null
            : await MarkFormShown(candidates[0], _session.PendingForms[candidates[0].Form.Id], now);
    }

    /// <summary>
    /// All four conditions must hold. The out value is the session config even when false, so
    /// callers use it only on true.
    /// </summary>
    private bool TryGetActiveConfig([NotNullWhen(true)] out SurveyConfig? config)
    {
        config = _session.Config;
        return _consentStatusProvider.CanSendUsageData()
            && _currentUser.IsLoggedIn()
            && _session.FeatureEnabled
            && config?.Global?.Enabled == true;
    }

    private static IEnumerable<FormMatch> EnabledForms(SurveyConfig config)
    {
        return config.Features
            .Where(feature => feature.Enabled)
            .SelectMany(feature => feature.Forms.Select(form => new FormMatch(feature, form)));
    }

    /// <summary>
    /// Fires on every multiple of the form's TriggerCount: with TriggerCount 3, counts 3, 6 and 9
    /// qualify and 4 does not. A form without a state entry never qualifies.
    /// </summary>
    private static bool ReachedTriggerCount(SurveyForm form, SurveyState state)
    {
        return state.Forms.TryGetValue(form.Id, out var formState) &&
            formState.TriggerCount % form.TriggerCount == 0;
    }

    /// <summary>
    /// Any prompt of any feature within the global cooldown blocks all forms: with 24 hours and a
    /// prompt 10 hours ago, this is false. No prompts at all passes.
    /// </summary>
    private static bool GlobalCooldownPassed(SurveyConfig config, SurveyState state, DateTimeOffset now)
    {
        var cooldown = TimeSpan.FromHours(config.Global.GlobalCooldownHours);
        return state.Features.Values
            .SelectMany(feature => feature.PromptTimestamps)
            .All(prompt => now - prompt >= cooldown);
    }

    private static List<FormMatch> GetAllowedCandidates(
        SurveyConfig config,
        IEnumerable<FormMatch> forms,
        SurveyState state,
        DateTimeOffset now)
    {
        if (!GlobalCooldownPassed(config, state, now))
        {
            return [];
        }

        // Highest Priority comes first. Ties go to the form shown longest ago, with never-shown
        // forms (MinValue) ahead of all shown ones.
        return forms
            .Where(match => FrequencyDaysPassed(match.Form, state, now))
            .Where(match => FeatureCanPrompt(match.Feature, state, now))
            .OrderByDescending(match => match.Form.Priority)
            .ThenBy(match => state.Forms.GetValueOrDefault(match.Form.Id)?.LastShown ?? DateTimeOffset.MinValue)
            .ToList();
    }

    /// <summary>
    /// A form that was never shown passes at once. With FrequencyDays 7 and a last show 6 days ago,
    /// it fails.
    /// </summary>
    private static bool FrequencyDaysPassed(SurveyForm form, SurveyState state, DateTimeOffset now)
    {
        if (state.Forms.GetValueOrDefault(form.Id)?.LastShown is not { } lastShown)
        {
            return true;
        }

        var frequency = TimeSpan.FromDays(form.FrequencyDays);
        return now - lastShown >= frequency;
    }

    /// <summary>
    /// Both limits apply per feature across all its forms. With WindowDays 30, MaxPromptsPerWindow
    /// 2 and prompts 5 and 20 days ago, two are in the window, so no further prompt is allowed. A
    /// feature without a state entry counts as having no prompts.
    /// </summary>
    private static bool FeatureCanPrompt(SurveyFeature feature, SurveyState state, DateTimeOffset now)
    {
        var prompts = state.Features.TryGetValue(feature.Id, out var featureState)
            ? featureState.PromptTimestamps
            : [];
        var window = TimeSpan.FromDays(feature.WindowDays);
        var cooldown = TimeSpan.FromHours(feature.FeatureCooldownHours);
        var promptsInWindow = prompts.Count(prompt => now - prompt < window);
        var cooldownPassed = prompts.All(prompt => now - prompt >= cooldown);

        return promptsInWindow < feature.MaxPromptsPerWindow && cooldownPassed;
    }

    /// <summary>
    /// Persists LastShown and the feature prompt before touching the session. If the store throws,
    /// the form is neither marked open nor published.
    /// </summary>
    private async Task<SurveyForm> MarkFormShown(FormMatch match, string trigger, DateTimeOffset now)
    {
        await _store.MarkShown(match.Form.Id, match.Feature.Id, now, match.Feature.WindowDays);

        _session.PendingForms.Remove(match.Form.Id);
        _session.OpenFormId = match.Form.Id;

        _logger.LogInformation(
            "Survey form {FeatureId}/{FormId} selected by trigger {Trigger}",
            match.Feature.Id,
            match.Form.Id,
            trigger);
        return match.Form;
    }

    /// <summary>
    /// Searches forms of disabled features as well, and returns false when no config has been
    /// loaded.
    /// </summary>
    private bool IsInConfig(string formId)
    {
        return _session.Config?.Features
            .Any(feature => feature.Forms.Any(form => form.Id == formId)) ?? false;
    }

    /// <summary>
    /// Publishing uses CancellationToken.None, so a cancelled caller does not stop delivery of a
    /// form already recorded as shown.
    /// </summary>
    private async Task PublishSelectedForm(SurveyForm? form)
    {
        if (form is null)
        {
            return;
        }

        try
        {
            await _eventFacade.Publish(new SurveyFormSelected(form), CancellationToken.None);
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(
                new SurveyEngineException($"Failed to publish selected form '{form.Id}'.", e).StampStackTrace(),
                "Survey engine: Failed to publish selected form {FormId}",
                form.Id);

            // The form was chosen but never presented, wait for the next trigger.
            await CloseForm(form.Id);
        }
    }

    /// <summary>
    /// Frees the slot only if the failed form is still the open one, since another event may have
    /// changed it meanwhile, and it also drops the pending queue. The store is not updated, so
    /// LastShown and the prompt remain counted.
    /// </summary>
    private async Task CloseForm(string formId)
    {
        await _stateLock.WaitAsync(CancellationToken.None);
        try
        {
            if (_session.OpenFormId == formId)
            {
                _session.OpenFormId = null;
                _session.PendingForms.Clear();
            }
        }
        finally
        {
            _stateLock.Release();
        }
    }
}
