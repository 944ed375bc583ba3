/*
 * Validates in-app notification content: markdown bounds, markdown text and image URLs. Two
 * different MarkdownItem types share one name, so the members spell out their namespaces,
 * DynamicContent for the list and ContentV2 for the single item.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LorbeRel.Core.Models.InAppNotifications.DynamicContent;
using LorbeRel.Core.Models.NotificationCenter.Contracts.ContentV2;

namespace LorbeRel.Core.Interfaces.NotificationCenter;

public interface IInAppNotificationsContentValidator
{
    /// <summary>
    /// Returns bool while the other two return nothing, so only this check reports its outcome as a
    /// value.
    /// </summary>
    bool ValidateMarkdownBounds(List<Models.InAppNotifications.DynamicContent.MarkdownItem> markdownItems, Models.NotificationCenter.Contracts.ContentV2.MarkdownItem contentItem);

    Task ValidateImageAsync(string imageUrl);

    void ValidateMarkdown(Models.NotificationCenter.Contracts.ContentV2.MarkdownItem markdown, string text);
}
