/*
 * Builds the tag list that the client subscribes to in the notification center. Each call starts
 * from the fixed defaults, which include the app version added at construction. It then adds a
 * logout tag if the settings manager enables it, and one tag for each feature flag that reads
 * true. If any settings or flag query throws, the call returns only the defaults.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Infrastructure.NotificationCenter
{
    public class NotificationCenterTagProvider : INotificationCenterTagProvider
    {
        private readonly List<string> _defaultTags = new List<string>
        {
            "windows", "content", "offer", "deeplink-v1", "deeplink-v2",
            "deeplink-v3"
        };

        private readonly IAppSettingsManager _appSettingsManager;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();
        private readonly ILorbeRelFeatureConfig _lorbeRelFeatureConfig;

        /// <summary>
        /// Maps each feature-config key to the tag that is added when that flag is on. Adding a
        /// feature tag needs only a new entry here.
        /// </summary>
        private readonly Dictionary<string, string> _subscribedTagsByFeature = new Dictionary<string, string>
        {
            [FeatureConfigConsts.FeatureConfigRalreRaInstallEnabled] = "ralrera-install",
            [FeatureConfigConsts.FeatureConfigMfaEnabled] = "MFA",
            [FeatureConfigConsts.ReferAFriendEnabled] = "refer-a-friend"
        };

        public NotificationCenterTagProvider(string appVersion, IAppSettingsManager appSettingsManager,
            ILorbeRelFeatureConfig lorbeRelFeatureConfig)
        {
            _appSettingsManager = appSettingsManager;
            _lorbeRelFeatureConfig = lorbeRelFeatureConfig;
            // This runs once, so the version tag is part of _defaultTags and therefore also part
            // of the fallback result.
            _defaultTags.Add(appVersion);
        }

        public async Task<string[]> GetTagsToSubscribe()
        {
            try
            {
                // The defaults are copied so that the additions below stay local to this call;
                // otherwise _defaultTags would grow with every call.
                var tagsToReturn = new List<string>(_defaultTags);

                if (await _appSettingsManager.NcLogoutEnabled())
                {
                    tagsToReturn.Add("user_logout");
                }

                // The flags are awaited one after another. If one query throws, the tags gathered
                // so far are dropped and the catch returns only the defaults.
                foreach (var tagToSubscribe in _subscribedTagsByFeature)
                {
                    if (await _lorbeRelFeatureConfig.GetFeatureConfigBoolValue(tagToSubscribe.Key))
                    {
                        tagsToReturn.Add(tagToSubscribe.Value);
                    }
                }

                return tagsToReturn.ToArray();
            }
            catch (Exception e)
            {
                _log.ErrorException("Failed to get all tags to subscribe", e);
                // For example, with appVersion "1.2" and a failing flag query, the result is the
                // six default tags plus "1.2".
                return _defaultTags.ToArray();
            }
        }
    }
}
