/*
 * Returns an updated URL for an in-app notification page, optionally with extra parameters.
 */
using System;
using System.Collections.Generic;

namespace LorbeRel.Core.Interfaces.InAppNotifications;

public interface IInAppNotificationPageResolver
{
    Uri GetUpdatedUrl(Uri url, Dictionary<string, string> additionalParams = null);
}
