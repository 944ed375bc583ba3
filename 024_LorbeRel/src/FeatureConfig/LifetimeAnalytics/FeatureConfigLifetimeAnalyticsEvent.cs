/*
 * Immutable analytics event that records one feature-config lifetime outcome as a key/value
 * payload. Each factory method fixes the category and fields for one case: an update, no update,
 * invalid hash content, or a missing last-modified value. The private constructor means events can
 * only come from these factories. The reporter sends the payload as a dictionary and logs it as
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LorbeRel.FeatureConfig.LifetimeAnalytics;

public sealed class FeatureConfigLifetimeAnalyticsEvent
{
    /// <summary>
    /// These are payload keys. The constants from the update category onward are the values stored
    /// under the category and reason keys.
    /// </summary>
    private const string CategoryKey = "category";
    private const string FileNameKey = "fileName";
    private const string VersionKey = "version";
    private const string SampleRateKey = "sampleRate";
    private const string ReasonKey = "reason";
    private const string ContentLengthKey = "contentLength";
    private const string HasLastModifiedKey = "hasLastModified";
    private const string UpdateCategory = "fc_updated";
    private const string NoUpdateCategory = "no_update";
    private const string ErrorCategory = "fc_error";
    private const string InvalidHashContentReason = "invalid_hash_content";
    private const string MissingLastModifiedReason = "missing_last_modified";

    /// <summary>
    /// Holds exactly the entries the chosen factory method wrote. No other code in the class
    /// changes it.
    /// </summary>
    private readonly Dictionary<string, object> _payload;

    private FeatureConfigLifetimeAnalyticsEvent(
        Dictionary<string, object> payload)
    {
        _payload = payload;
    }

    /// <summary>
    /// Update events are not sampled, so their rate is recorded as 1.0.
    /// </summary>
    public static FeatureConfigLifetimeAnalyticsEvent Update(
        string fileName,
        string version)
        => new(new Dictionary<string, object>
        {
            [CategoryKey] = UpdateCategory,
            [FileNameKey] = fileName,
            [VersionKey] = version,
            [SampleRateKey] = 1.0
        });

    /// <summary>
    /// The sample rate passed in is stored as given. For example, a configured 25% is stored as
    /// 0.25, so each sent event represents about four real ones.
    /// </summary>
    public static FeatureConfigLifetimeAnalyticsEvent NoUpdate(
        string fileName,
        string version,
        double sampleRate)
        => new(new Dictionary<string, object>
        {
            [CategoryKey] = NoUpdateCategory,
            [FileNameKey] = fileName,
            [VersionKey] = version,
            [SampleRateKey] = sampleRate
        });

    /// <summary>
    /// Error events carry a reason rather than a version. Content length and the last-modified flag
    /// are included to describe the bad download.
    /// </summary>
    public static FeatureConfigLifetimeAnalyticsEvent HashContentInvalid(
        string fileName,
        int contentLength,
        bool hasLastModified)
        => new(new Dictionary<string, object>
        {
            [CategoryKey] = ErrorCategory,
            [FileNameKey] = fileName,
            [ReasonKey] = InvalidHashContentReason,
            [ContentLengthKey] = contentLength,
            [HasLastModifiedKey] = hasLastModified,
            [SampleRateKey] = 1.0
        });

    public static FeatureConfigLifetimeAnalyticsEvent LastModifiedMissing(
        string fileName)
        => new(new Dictionary<string, object>
        {
            [CategoryKey] = ErrorCategory,
            [FileNameKey] = fileName,
            [ReasonKey] = MissingLastModifiedReason,
            [SampleRateKey] = 1.0
        });

    /// <summary>
    /// Returns a new dictionary each time, so a caller that edits it leaves the event's own payload
    /// unchanged.
    /// </summary>
    public Dictionary<string, object> ToDictionary()
        => new(_payload);

    /// <summary>
    /// Uses invariant formatting so numbers keep a dot. For example, a sample rate of 0.25 prints
    /// as "sampleRate: 0.25" in every culture.
    /// </summary>
    public override string ToString()
        => string.Join(", ", _payload.Select(
            pair => FormattableString
                .Invariant($"{pair.Key}: {pair.Value}")));
}
