/*
 * Adds tracking query parameters to URLs opened from in-app notifications. A fixed pair of default
 * parameters is built once for each instance and added to every URL first, then any parameters the
 * caller passes are added after them.
 */
using LorbeRel.Core.Interfaces.InAppNotifications;
using System;
using System.Collections.Generic;
using LorbeRel.Core.Extensions;

namespace LorbeRel.Application.Services.InAppNotifications;

public class InAppNotificationPageResolver : IInAppNotificationPageResolver
{
    private readonly Dictionary<string, string> _defaultParams;

    public InAppNotificationPageResolver()
    {
        _defaultParams = GetDefaultParams();
    }

    public Uri GetUpdatedUrl(Uri url, Dictionary<string, string>? additionalParams = null)
    {
        foreach (var param in _defaultParams)
        {
            // The result is assigned back to url, so each parameter builds on the URL from the
            // step before.
            url = url.AddNonEmptyParameter(param.Key, param.Value);
        }

        // With no additional parameters, the URL carries only the two defaults.
        if (additionalParams is null)
        {
            return url;
        }

        foreach (var param in additionalParams)
        {
            url = url.AddNonEmptyParameter(param.Key, param.Value);
        }

        return url;
    }

    private Dictionary<string, string> GetDefaultParams()
    {
        return new Dictionary<string, string>
        {
            { "utm_source", "windows" },
            { "utm_medium", "in-app" },
        };
    }
}
