/*
 * Turns feature switches into notification subscription topics. GetTopics reads the flag for each
 * key of a fixed table, one read after another, and returns the topics whose flag is true. Any
 * exception during any read is logged, and the result is then an empty array.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Notifications;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.FeatureConfig;

namespace LorbeRel.Infrastructure.NotificationCenter.NotificationCenterTagProviders;

/// <summary>
/// One topic per feature switched on in the feature config; a failed read subscribes to none.
/// </summary>
public class FeatureConfigTagProvider : INotificationSubscriptionTopicProvider
{
    /// <summary>
    /// The table is static and shared by all instances. Adding a key and topic here is enough for
    /// that topic to be requested whenever its feature reads true.
    /// </summary>
    private static readonly Dictionary<string, string> TopicsByFeature = new()
    {
        [FeatureConfigConsts.FeatureConfigRalreRaInstallEnabled] = "ralrera-install",
        [FeatureConfigConsts.FeatureConfigMfaEnabled] = "MFA",
        [FeatureConfigConsts.ReferAFriendEnabled] = "refer-a-friend"
    };

    private readonly ILorbeRelFeatureConfig _featureConfig;
    private readonly ILogger<FeatureConfigTagProvider> _logger;

    public FeatureConfigTagProvider(ILorbeRelFeatureConfig featureConfig, ILogger<FeatureConfigTagProvider> logger)
    {
        _featureConfig = featureConfig;
        _logger = logger;
    }

    public async Task<string[]> GetTopics()
    {
        var topics = new List<string>();
        try
        {
            foreach (var (feature, topic) in TopicsByFeature)
            {
                // Each read is awaited before the next starts, so one slow read delays the rest.
                // For example, with MFA and refer-a-friend on and the install feature off, the
                // result holds exactly those two topics.
                if (await _featureConfig.GetFeatureConfigBoolValue(feature).ConfigureAwait(false))
                {
                    topics.Add(topic);
                }
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed to read the feature topics to subscribe");
            // This is all or nothing. A failure on the last key discards the topics already found
            // for the earlier keys, so callers never get a partial list.
            return [];
        }

        return topics.ToArray();
    }
}
