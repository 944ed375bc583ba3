/*
 * Checks a deserialized survey configuration and returns a copy that keeps only the forms that
 * pass, or null when the configuration itself cannot be used. ProcessSurveys caches on the JSON
 * text of its input, so later calls with equal content reuse the earlier result. A failed config,
 * global or feature check rejects the whole configuration, while each form is checked on its own
 * and dropped with a logged reason. Each check returns null on success or a message that starts
 * with a path such as "$.features[0]", and chains joined with ?? stop at the first failure.
 * Property values and their JSON names are read by reflection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;

namespace LorbeRel.Core.Models.SurveyEngine;

public class SurveyConfigValidator(ILogger<SurveyConfigValidator> logger) : ISurveyConfigValidator
{
    /// <summary>
    /// Root of every reported path, so messages read like "$.features[2]...: reason".
    /// </summary>
    private const string Root = "$";
    private readonly ILogger<SurveyConfigValidator> _logger = logger;
    /// <summary>
    /// The JSON text of the last config validated and the result it produced; both are read and
    /// written only under _lock, so they always stay paired.
    /// </summary>
    private string _lastConfigJson;
    private SurveyConfig _lastResult;
    private readonly object _lock = new();

    /// <summary>
    /// Serializes outside the lock, then validates again only when the text differs from the stored
    /// one. An unchanged config gets the cached instance back, and a rejected config gets a cached
    /// null. On the first call _lastConfigJson is null, so validation always runs.
    /// </summary>
    public SurveyConfig ProcessSurveys(SurveyConfig config)
    {
        string configJson = JsonSerializer.Serialize(config);
        lock (_lock)
        {
            if (configJson != _lastConfigJson)
            {
                _lastResult = Validate(config);
                _lastConfigJson = configJson;
            }
            return _lastResult;
        }
    }

    /// <summary>
    /// IsUsable passing ensures that Features, each feature and each Forms list are non-null here.
    /// One formIds set is shared by all features, so form ids must be unique across the whole
    /// config, and the first occurrence in feature order is kept.
    /// </summary>
    private SurveyConfig Validate(SurveyConfig config)
    {
        if (!IsUsable(config))
        {
            return null;
        }

        IReadOnlyList<SurveyFeature> features = ReadJsonProperty<IReadOnlyList<SurveyFeature>>(config, nameof(SurveyConfig.Features), out string featuresSegment);
        HashSet<string> formIds = [];

        // The collection expression runs the lazy Select at once and in index order, so formIds is
        // filled before the result returns; each feature is copied with only Forms replaced.
        List<SurveyFeature> keptFeatures = [.. features.Select((feature, i) => feature with { Forms = KeepValidForms(feature, $"{Root}{featuresSegment}[{i}]", formIds) })];

        return config with { Features = keptFeatures };
    }

    /// <summary>
    /// A null config yields "$: required value is missing." through the empty-segment Missing; any
    /// other failure is logged with its full path.
    /// </summary>
    private bool IsUsable([System.Diagnostics.CodeAnalysis.NotNullWhen(true)] SurveyConfig config)
    {
        string reason = QualifyFailureReason(Root, ValidateRequired<SurveyConfig>(config, ValidateConfig));
        if (reason is null)
        {
            return true;
        }

        _logger.LogError("Survey config rejected: {Reason}", reason);
        return false;
    }

    private static string ValidateConfig(SurveyConfig config)
    {
        // Global must be present and valid before features are checked; Features must be a
        // non-null list whose items are all non-null and valid.
        string reason = ValidateRequired<SurveyGlobalSettings>(config, nameof(SurveyConfig.Global), ValidateGlobal)
            ?? ValidateItems<SurveyFeature>(config, nameof(SurveyConfig.Features), ValidateFeature);

        return reason;
    }

    private static string ValidateGlobal(SurveyGlobalSettings global)
    {
        return RequireMinimum(global, nameof(SurveyGlobalSettings.GlobalCooldownHours), 0);
    }

    private static string ValidateFeature(SurveyFeature feature)
    {
        // Negative counts reject the feature and so the whole config. Forms is only checked here
        // for a non-null list of non-null items, and the form contents are left to KeepValidForms
        // so that a bad form is dropped alone.
        return RequireText(feature, nameof(SurveyFeature.Id))
            ?? RequireMinimum(feature, nameof(SurveyFeature.MaxPromptsPerWindow), 0)
            ?? RequireMinimum(feature, nameof(SurveyFeature.WindowDays), 0)
            ?? RequireMinimum(feature, nameof(SurveyFeature.FeatureCooldownHours), 0)
            ?? ValidateItems<SurveyForm>(feature, nameof(SurveyFeature.Forms), _ => null);
    }

    private List<SurveyForm> KeepValidForms(SurveyFeature feature, string featurePath, HashSet<string> formIds)
    {
        IReadOnlyList<SurveyForm> forms = ReadJsonProperty<IReadOnlyList<SurveyForm>>(feature, nameof(SurveyFeature.Forms), out string formSegment);

        List<SurveyForm> kept = [];
        for (int i = 0; i < forms.Count; i++)
        {
            // ValidateForm runs first and ?? skips RequireUnique when it fails, so an invalid form
            // never claims its id; a later valid form with that id is still kept.
            string reason = QualifyFailureReason($"{featurePath}{formSegment}[{i}]",
                ValidateForm(forms[i]) ?? RequireUnique(forms[i], nameof(SurveyForm.Id), formIds));
            if (reason is null)
            {
                kept.Add(forms[i]);
                continue;
            }
            // A dropped form is reported both as an exception object and as a structured message
            // with the feature id, form id and reason.
            _logger.LogErrorReport(
                new SurveyFormValidationException($"Survey form '{feature.Id}/{forms[i].Id}' is invalid: {reason}"),
                "Survey form {FeatureId}/{FormId} dropped: {Reason}", feature.Id, forms[i].Id, reason);
        }
        return kept;
    }

    /// <summary>
    /// Triggers must hold at least one non-empty string and TriggerCount must be at least 1. Csat
    /// forms also need valid Content and OpenForm forms need valid Steps; any other type checks
    /// Steps only when it is present.
    /// </summary>
    private static string ValidateForm(SurveyForm form)
    {
        return RequireText(form, nameof(SurveyForm.Id))
            ?? RequireSupportedEnum<SurveyFormType>(form, nameof(SurveyForm.Type))
            ?? ValidateItems<string>(form, nameof(SurveyForm.Triggers), RequireText, minItems: 1)
            ?? RequireMinimum(form, nameof(SurveyForm.TriggerCount), 1)
            ?? RequireMinimum(form, nameof(SurveyForm.FrequencyDays), 0)
            ?? (form.Type == SurveyFormType.Csat
                ? ValidateRequired<Content>(form, nameof(SurveyForm.Content), ValidateContent)
                : null)
            ?? (form.Type == SurveyFormType.OpenForm
                ? ValidateRequired<SurveyStep>(form, nameof(SurveyForm.Steps), ValidateStep)
                : ValidateOptional<SurveyStep>(form, nameof(SurveyForm.Steps), ValidateStep));
    }

    private static string ValidateContent(Content content)
    {
        // Scale only has to be present and its labels are not checked; FollowUp is checked only
        // when set.
        return RequireText(content, nameof(Content.Question))
            ?? RequireNotNull(content, nameof(Content.Scale))
            ?? ValidateOptional<FollowUp>(content, nameof(Content.FollowUp), ValidateFollowUp);
    }

    private static string ValidateFollowUp(FollowUp followUp)
    {
        return RequireText(followUp, nameof(FollowUp.Question));
    }

    private static string ValidateStep(SurveyStep step)
    {
        // Recurses through NextStep and through each option's NextStep, so an error deep in a
        // chain comes back with the full nested path. Options must be non-null even when it is
        // empty.
        return RequireText(step, nameof(SurveyStep.Id))
            ?? RequireSupportedEnum<SurveyStepType>(step, nameof(SurveyStep.Type))
            ?? RequireText(step, nameof(SurveyStep.Prompt))
            ?? RequireMinimum(step, nameof(SurveyStep.MinSelect), 0)
            ?? ValidateOptional<SurveyStep>(step, nameof(SurveyStep.NextStep), ValidateStep)
            ?? ValidateItems<SurveyStepOption>(step, nameof(SurveyStep.Options), ValidateStepOption);
    }

    private static string ValidateStepOption(SurveyStepOption option)
    {
        return RequireText(option, nameof(SurveyStepOption.Id))
            ?? RequireText(option, nameof(SurveyStepOption.Label))
            ?? ValidateOptional<SurveyStep>(option, nameof(SurveyStepOption.NextStep), ValidateStep);
    }

    /// <summary>
    /// Reads the property and puts its segment in front of the result. For example, a null Global
    /// gives ": required value is missing.", which becomes ".global..." here and "$.global:
    /// required value is missing." at the root.
    /// </summary>
    private static string ValidateRequired<T>(object configNode, string propertyName, Func<T, string> validate) where T : class
    {
        T value = ReadJsonProperty<T>(configNode, propertyName, out string segment);
        return QualifyFailureReason(segment, ValidateRequired(value, validate));
    }

    private static string ValidateRequired<T>(T value, Func<T, string> validate) where T : class
    {
        // The empty segment lets the caller's prefix supply the path.
        return value is null ? Missing(string.Empty) : validate(value);
    }

    private static string ValidateOptional<T>(object configNode, string propertyName, Func<T, string> validate) where T : class
    {
        T value = ReadJsonProperty<T>(configNode, propertyName, out string segment);
        // A null value passes; only a value that is present gets validated.
        return value is null ? null : QualifyFailureReason(segment, validate(value));
    }

    /// <summary>
    /// minItems is checked before the items. Each item failure carries its index, so a list ["a",
    /// ""] checked with RequireText gives the list segment followed by "[1]: required value is
    /// missing or empty."; only the first failing item is reported.
    /// </summary>
    private static string ValidateItems<T>(object configNode, string propertyName, Func<T, string> validateItem, int minItems = 0) where T : class
    {
        IReadOnlyList<T> items = ReadJsonProperty<IReadOnlyList<T>>(configNode, propertyName, out string segment);
        if (items is null)
        {
            return Missing(segment);
        }

        if (items.Count < minItems)
        {
            return $"{segment}: must contain at least {minItems} item(s).";
        }

        return items.Select((item, i) => QualifyFailureReason($"{segment}[{i}]", ValidateRequired(item, validateItem))).FirstOrDefault(reason => reason is not null);
    }

    private static string RequireNotNull(object configNode, string propertyName)
    {
        return ReadJsonProperty<object>(configNode, propertyName, out string segment) is not null ? null : Missing(segment);
    }

    private static string RequireText(object configNode, string propertyName)
    {
        string value = ReadJsonProperty<string>(configNode, propertyName, out string segment);
        return QualifyFailureReason(segment, RequireText(value));
    }

    /// <summary>
    /// The message starts with a colon so that putting a segment in front gives "segment: message",
    /// matching the other checks.
    /// </summary>
    private static string RequireText(string value)
    {
        return !string.IsNullOrEmpty(value) ? null : ": required value is missing or empty.";
    }

    /// <summary>
    /// HashSet.Add both tests and records the value, so this check has a side effect: the first
    /// occurrence claims the value and later equal values fail.
    /// </summary>
    private static string RequireUnique(object configNode, string propertyName, HashSet<string> existingValues)
    {
        string value = ReadJsonProperty<string>(configNode, propertyName, out string segment);
        return existingValues.Add(value) ? null : $"{segment}: duplicate value '{value}'.";
    }

    private static string RequireSupportedEnum<TEnum>(object configNode, string propertyName) where TEnum : struct, Enum
    {
        TEnum value = ReadJsonProperty<TEnum>(configNode, propertyName, out string segment);
        // Rejects undefined numeric values and also default(TEnum), which is zero, so a defined
        // member with value 0 still fails as missing.
        return Enum.IsDefined(value) && !EqualityComparer<TEnum>.Default.Equals(value, default) ? null : $"{segment}: required value is missing or not supported.";
    }

    private static string RequireMinimum(object configNode, string propertyName, int minimum)
    {
        // Reading as int? lets a null value pass, and a boxed int also unboxes to int?. With
        // minimum 1 and value 0 it returns "<segment>: must be at least 1 but was 0."
        int? value = ReadJsonProperty<int?>(configNode, propertyName, out string segment);
        return value is null || value >= minimum ? null : $"{segment}: must be at least {minimum} but was {value}.";
    }

    private static string Missing(string segment) => $"{segment}: required value is missing.";

    /// <summary>Prepends <paramref name="segment"/> to <paramref name="reason"/> only when one was produced.</summary>
    private static string QualifyFailureReason(string segment, string reason) => reason is not null ? segment + reason : null;

    private static T ReadJsonProperty<T>(object configNode, string propertyName, out string segment)
    {
        // Finds the public property by its C# name and throws ArgumentException when there is
        // none. The segment is "." plus the JsonPropertyName, or else the C# name, so Features
        // gives ".features"; the cast throws if the value does not convert to T.
        PropertyInfo property = configNode.GetType().GetProperty(propertyName)
            ?? throw new ArgumentException($"{configNode.GetType().Name} has no property {propertyName}.", nameof(propertyName));
        segment = $".{property.GetCustomAttribute<JsonPropertyNameAttribute>()?.Name ?? property.Name}";
        return (T)property.GetValue(configNode);
    }
}
