/*
 * Checks dynamic-content pieces for the mapper: markdown ranges against their text and against
 * ranges already accepted, and image URLs by a HEAD request through the notifications HTTP client.
 * Text-bound and image problems throw NotificationContentValidationException, while an overlapping
 * markdown range only yields false so the caller can drop it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.InAppNotifications.DynamicContent;

namespace LorbeRel.Application.Services.InAppNotifications;

public class ContentValidator(INotificationsHttpClient httpClient, ILogger<ContentValidator> logger)
    : IInAppNotificationsContentValidator
{
    private readonly INotificationsHttpClient _httpClient = httpClient;
    private readonly ILogger<ContentValidator> _logger = logger;

    /// <summary>
    /// Bounds are inclusive. With an empty list only non-negative bounds are needed; otherwise the
    /// new range must lie wholly before or wholly after every kept range, so [5..8] after [0..4]
    /// passes but [4..6] fails because it shares index 4. Negative bounds in the non-empty case are
    /// left to ValidateMarkdown, which the mapper calls first.
    /// </summary>
    public bool ValidateMarkdownBounds(List<MarkdownItem> markdownItems, LorbeRel.Core.Models.NotificationCenter.Contracts.ContentV2.MarkdownItem contentItem)
    {
        return (markdownItems.Count == 0 && contentItem.LowerBound >= 0 && contentItem.UpperBound >= 0)
               || (markdownItems.Count > 0
                   && markdownItems.All(item => contentItem.LowerBound < item.LowerBound
                                                && contentItem.UpperBound < item.LowerBound
                                                || contentItem.LowerBound > item.UpperBound
                                                && contentItem.UpperBound > item.UpperBound));
    }

    public async Task ValidateImageAsync(string imageUrl)
    {
        // A non-success status throws as "not found"; transport errors have already been wrapped
        // by ImageExistsAsync.
        if (!await ImageExistsAsync(imageUrl))
        {
            throw new NotificationContentValidationException($"Image '{imageUrl}' not found.");
        }
    }

    public void ValidateMarkdown(LorbeRel.Core.Models.NotificationCenter.Contracts.ContentV2.MarkdownItem markdown, string text)
    {
        // Bounds are inclusive indexes into text, so a text of length 5 allows 0..4 and [2..5]
        // throws; for an empty text every range fails one of the two checks.
        if (markdown.LowerBound < 0 || markdown.UpperBound > text.Length - 1)
        {
            throw new NotificationContentValidationException($"Markdown item bounds '[{markdown.LowerBound}..{markdown.UpperBound}]' are out of text bounds '[0..{text.Length - 1}]'");
        }

        if (markdown.LowerBound > markdown.UpperBound)
        {
            throw new NotificationContentValidationException($"Markdown item bounds '[{markdown.LowerBound}..{markdown.UpperBound}]' are negative direction and are not allowed.");
        }
    }

    private async Task<bool> ImageExistsAsync(string url)
    {
        try
        {
            // HEAD asks only for headers, so existence is judged from the status code without
            // downloading the image.
            var request = new HttpRequestMessage(HttpMethod.Head, url);
            var response = await _httpClient.SendAsync(request);

            return response.IsSuccessStatusCode;
        }
        catch (Exception exception)
        {
            // Send failures are logged and rethrown as a validation exception, so callers see a
            // single exception type for every image problem.
            _logger.LogError(exception, $"Failed to check if image '{url}' exist. HTTP call failed.");
            throw new NotificationContentValidationException($"Error on validating image '{url}' existance.", exception);
        }
    }
}
