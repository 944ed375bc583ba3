/*
 * Persists survey counters and prompt history as one JSON document in the settings store. Every
 * mutation takes the semaphore, reads the whole state, changes it and writes all of it back, so
 * concurrent updates through this instance cannot overwrite each other; Load reads without the
 * lock. Reconcile and Reset rebuild the state to hold one entry per configured feature and form.
 * The per-form updates depend on those entries and throw SurveyStateNotFoundException for an id
 * that has none.
 */
using System.Text.Json;
using Microsoft.Extensions.Logging;
using LorbeRel.Application.Services.SurveyEngine.Exceptions;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.SurveyEngine;

namespace LorbeRel.Application.Services.SurveyEngine;

public sealed class SurveyStateStore(
    ISurveyStateConfigStore settings,
    ILogger<SurveyStateStore> logger) : ISurveyStateStore
{
    // Synchronizes access to the shared settings state and prevents
    // concurrent read-modify-write updates.
    private readonly SemaphoreSlim _lock = new(1, 1);
    private readonly ILogger<SurveyStateStore> _logger = logger;

    /// <summary>
    /// Reads outside the lock, so a caller may see the state from before an in-flight update is
    /// written.
    /// </summary>
    public Task<SurveyState> Load()
    {
        return Read();
    }

    /// <summary>
    /// Keeps existing entries for ids still in the config and adds empty ones for new ids. Any
    /// failure, including a failed read from settings, surfaces as SurveyStateReconcileException.
    /// </summary>
    public async Task Reconcile(SurveyConfig config)
    {
        await _lock.WaitAsync().ConfigureAwait(false);
        try
        {
            var current = await Read().ConfigureAwait(false);
            var reconciled = new SurveyState
            {
                Features = ReconcileFeatures(config, current),
                Forms = ReconcileForms(config, current)
            };

            await Write(reconciled).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            throw new SurveyStateReconcileException("Failed to reconcile survey state.", e);
        }
        finally
        {
            _lock.Release();
        }
    }

    public async Task Reset(SurveyConfig? config)
    {
        await _lock.WaitAsync().ConfigureAwait(false);
        try
        {
            // No config means the surveys feature is disabled, whole state
            // is recreated and starts clean next time surveys are enabled.
            var current = new SurveyState();
            // With a config, every configured id gets a new empty entry, because reconciling
            // against an empty state keeps nothing.
            var storedState = config is not null
                ? new SurveyState
                {
                    Features = ReconcileFeatures(config, current),
                    Forms = ReconcileForms(config, current)
                }
                : current;

            await Write(storedState).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            throw new SurveyStateUpdateException("Failed to reset survey state.", e);
        }
        finally
        {
            _lock.Release();
        }
    }

    private static Dictionary<string, SurveyFeatureState> ReconcileFeatures(
        SurveyConfig config,
        SurveyState current)
    {
        // State of features that left the config is cleared completely.
        var features = new Dictionary<string, SurveyFeatureState>();
        foreach (var feature in config.Features)
        {
            // Assignment through the indexer means a repeated feature id in the config overwrites
            // the earlier entry instead of throwing.
            features[feature.Id] = current.Features.TryGetValue(feature.Id, out var state)
                ? state
                : new SurveyFeatureState();
        }

        return features;
    }

    private static Dictionary<string, SurveyFormState> ReconcileForms(
        SurveyConfig config,
        SurveyState current)
    {
        // State of forms that left the config is cleared completely.
        var forms = new Dictionary<string, SurveyFormState>();
        // Forms of disabled features get entries too, so their counters persist while the feature
        // is off.
        foreach (var form in config.Features.SelectMany(x => x.Forms))
        {
            forms[form.Id] = current.Forms.TryGetValue(form.Id, out var state)
                ? state
                : new SurveyFormState();
        }

        return forms;
    }

    /// <summary>
    /// A missing form entry escapes as SurveyStateNotFoundException through the exception filter;
    /// other failures are wrapped in SurveyStateUpdateException.
    /// </summary>
    public async Task IncrementTriggerCount(string formId)
    {
        await _lock.WaitAsync().ConfigureAwait(false);
        try
        {
            var state = await Read().ConfigureAwait(false);
            GetForm(state, formId).TriggerCount++;
            await Write(state).ConfigureAwait(false);
        }
        catch (Exception e) when (e is not SurveyStateNotFoundException)
        {
            throw new SurveyStateUpdateException($"Failed to increment trigger count of survey form '{formId}'.", e);
        }
        finally
        {
            _lock.Release();
        }
    }

    /// <summary>
    /// Prompt history is pruned on each show: with windowDays 7 and at on day 10, prompts on days 2
    /// and 5 become days 5 and 10, because day 2 falls before day 3.
    /// </summary>
    public async Task MarkShown(string formId, string featureId, DateTimeOffset at, int windowDays)
    {
        await _lock.WaitAsync().ConfigureAwait(false);
        try
        {
            var state = await Read().ConfigureAwait(false);
            // The form and the feature are changed on the same copy and saved in one Write, so
            // either both updates are stored or neither is.
            GetForm(state, formId).LastShown = at;

            var feature = GetFeature(state, featureId);
            var prompts = new List<DateTimeOffset>();
            prompts.AddRange(
                feature.PromptTimestamps.Where(timestamp =>
                    timestamp >= at.AddDays(-windowDays)));
            prompts.Add(at);

            feature.PromptTimestamps = prompts.ToArray();
            await Write(state).ConfigureAwait(false);
        }
        catch (Exception e) when (e is not SurveyStateNotFoundException)
        {
            throw new SurveyStateUpdateException($"Failed to mark survey form '{formId}' as shown.", e);
        }
        finally
        {
            _lock.Release();
        }
    }

    public async Task MarkClosed(string formId, DateTimeOffset at)
    {
        await _lock.WaitAsync().ConfigureAwait(false);
        try
        {
            var state = await Read().ConfigureAwait(false);
            GetForm(state, formId).LastClosed = at;
            await Write(state).ConfigureAwait(false);
        }
        catch (Exception e) when (e is not SurveyStateNotFoundException)
        {
            throw new SurveyStateUpdateException($"Failed to mark survey form '{formId}' as closed.", e);
        }
        finally
        {
            _lock.Release();
        }
    }

    /// <summary>
    /// An empty stored string, a JSON null and unparseable JSON all yield an empty state, and only
    /// the last is logged. An empty state has no entries, so the next per-form update throws not
    /// found until Reconcile or Reset rebuilds it.
    /// </summary>
    private async Task<SurveyState> Read()
    {
        var json = await settings.GetState().ConfigureAwait(false);
        if (string.IsNullOrEmpty(json))
        {
            return new SurveyState();
        }

        try
        {
            return JsonSerializer.Deserialize<SurveyState>(json) ?? new SurveyState();
        }
        catch (JsonException e)
        {
            // A corrupt state must not break the surveys forever.
            _logger.LogWarning(e, "Survey state: Stored state cannot be read, starting from an empty state");
            return new SurveyState();
        }
    }

    /// <summary>
    /// Serializes the complete state, replacing whatever the settings hold. Exceptions from
    /// serializing or from SetState reach the caller's catch.
    /// </summary>
    private Task Write(SurveyState state)
    {
        var json = JsonSerializer.Serialize(state);
        return settings.SetState(json);
    }

    private static SurveyFormState GetForm(SurveyState state, string formId)
    {
        if (!state.Forms.TryGetValue(formId, out var formState))
        {
            throw new SurveyStateNotFoundException($"Survey form '{formId}' has no state.");
        }

        return formState;
    }

    private static SurveyFeatureState GetFeature(SurveyState state, string featureId)
    {
        if (!state.Features.TryGetValue(featureId, out var featureState))
        {
            throw new SurveyStateNotFoundException($"Survey feature '{featureId}' has no state.");
        }

        return featureState;
    }
}
