/*
 * Splits a text into an ordered array of tokens using markdown items that mark inclusive character
 * ranges for bold text and links. Markdown tokens are built first. Plain-text tokens then fill the
 * gaps between them, and both lists are merged and sorted by start index. Without markdown items,
 * the whole text becomes a single plain token.
 */
using System.Collections.Generic;
using System.Linq;
using Melranex.UI.Controls.Controls.DynamicContent;
using LorbeRel.Core.Models.InAppNotifications.DynamicContent;

namespace LorbeRel.Application.ViewModels.InAppNotifications;

internal static class TextTokens
{
    public static TextToken[] GetTextTokens(string text, MarkdownItem[]? markdownItems)
    {
        if (markdownItems is null || markdownItems.Length == 0)
        {
            return new TextToken[] { new PlainTextToken { Text = text, StartIndex = 0, EndIndex = 0 } };
        }

        var markdownTokens = GetMarkdownTextTokens(text, markdownItems);
        var plainTextTokens = GetPlainTextTokens(text, markdownTokens);

        return markdownTokens.Concat(plainTextTokens).OrderBy(x => x.StartIndex).ToArray();
    }

    private static List<TextToken> GetPlainTextTokens(string text, IEnumerable<TextToken> markdownTokens)
    {
        var currentIndex = 0;
        var plainTextTokens = new List<TextToken>();

        foreach (var markdownToken in markdownTokens.OrderBy(x => x.StartIndex))
        {
            if (markdownToken.StartIndex > currentIndex)
            {
                plainTextTokens.Add(new PlainTextToken
                {
                    StartIndex = currentIndex,
                    EndIndex = markdownToken.StartIndex,
                    Text = text.Substring(currentIndex, markdownToken.StartIndex - currentIndex)
                });
            }

            // Bounds are inclusive, so the next gap starts one past the marked range. Example:
            // "Hello bold world" with bold 6..9 first adds "Hello " from Substring(0, 6) and sets
            // currentIndex to 10. After the loop, " world" is added from index 10 to the end.
            currentIndex = markdownToken.EndIndex + 1;
        }

        if (text.Length > currentIndex)
        {
            var genericToken = new PlainTextToken
            {
                StartIndex = currentIndex,
                EndIndex = text.Length - 1,
                Text = text.Substring(currentIndex, text.Length - currentIndex)
            };

            plainTextTokens.Add(genericToken);
        }

        return plainTextTokens;
    }

    private static List<TextToken> GetMarkdownTextTokens(string text, MarkdownItem[] markdownItems)
    {
        var markdownTokens = new List<TextToken>(markdownItems.Length);

        foreach (var markdownItem in markdownItems)
        {
            // Items of any other type produce no token. Because gaps are cut only around produced
            // tokens, their characters end up in the surrounding plain text.
            switch (markdownItem)
            {
                case BoldMarkdownItem boldItem:
                    // UpperBound is inclusive, hence the +1: bounds 6..9 take four characters.
                    var boldContent = text.Substring(boldItem.LowerBound, boldItem.UpperBound - boldItem.LowerBound + 1);
                    markdownTokens.Add(new BoldTextToken { Text = boldContent, StartIndex = markdownItem.LowerBound, EndIndex = markdownItem.UpperBound });
                    break;
                case LinkMarkdownItem linkItem:
                    var linkContent = text.Substring(linkItem.LowerBound, linkItem.UpperBound - linkItem.LowerBound + 1);
                    markdownTokens.Add(new HyperlinkTextToken
                    {
                        Text = linkContent,
                        StartIndex = markdownItem.LowerBound,
                        EndIndex = markdownItem.UpperBound,
                        Link = linkItem.Link,
                        AnalyticsKey = linkItem.AnalyticsKey
                    });
                    break;
            }
        }

        return markdownTokens;
    }
}
