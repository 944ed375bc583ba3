/*
 * Maps an array of BaseContent items into one Content object, using the supplied function to turn
 * image path strings into resolved strings.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Models.InAppNotifications.DynamicContent;
using LorbeRel.Core.Models.NotificationCenter.Contracts.ContentV2;

namespace LorbeRel.Core.Interfaces.NotificationCenter;

public interface IInAppNotificationsContentMapper
{
    Task<Content> Map(BaseContent[] contentItems, Func<string, string> imagePathResolver);
}
