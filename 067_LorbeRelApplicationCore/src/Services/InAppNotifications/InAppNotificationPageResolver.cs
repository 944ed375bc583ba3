/*
 * Adds fixed UTM tracking parameters, then any parameters the caller supplies, to a notification
 * URL before it is opened; each one is added through AddNonEmptyParameter.
 */
using System;
using System.Collections.Generic;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.InAppNotifications;

namespace LorbeRel.Application.Core.Services.InAppNotifications
{
    public class InAppNotificationPageResolver : IInAppNotificationPageResolver
    {
        /// <summary>
        /// Built once in the constructor and only read afterwards.
        /// </summary>
        private readonly Dictionary<string, string> _defaultParams;

        public InAppNotificationPageResolver()
        {
            _defaultParams = GetDefaultParams();
        }

        /// <summary>
        /// Each AddNonEmptyParameter result replaces url, so every parameter builds on the previous
        /// one. The defaults are always applied before additionalParams, and a null
        /// additionalParams adds only the defaults.
        /// </summary>
        public Uri GetUpdatedUrl(Uri url, Dictionary<string, string> additionalParams = null)
        {
            foreach (KeyValuePair<string, string> parameter in _defaultParams)
            {
                url = url.AddNonEmptyParameter(parameter.Key, parameter.Value);
            }

            if (additionalParams is not null)
            {
                foreach (KeyValuePair<string, string> parameter in additionalParams)
                {
                    url = url.AddNonEmptyParameter(parameter.Key, parameter.Value);
                }
            }

            return url;
        }

        private Dictionary<string, string> GetDefaultParams()
        {
            return new Dictionary<string, string>
            {
                { "utm_source", "windows" },
                { "utm_medium", "in-app" }
            };
        }
    }
}
