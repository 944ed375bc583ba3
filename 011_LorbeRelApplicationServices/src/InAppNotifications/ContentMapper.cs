/*
 * Converts an array of ContentV2 notification items into a dynamic Content model, resolving and
 * checking image URLs along the way. Map sorts the items by Order and stores image data on the
 * Content itself. Every other item goes through MapItem, which builds styled, icon and numbered
 * rows and otherwise falls back to MapSingleItem's switch on the item's Type tag. Button groups
 * call back into MapSingleItem for their children. Markdown ranges are checked by the injected
 * validator before MapMarkdownItems keeps them, and validator exceptions propagate out of Map
 * uncaught.
 */
namespace LorbeRel.Application.Services.InAppNotifications;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.InAppNotifications.DynamicContent;
using LorbeRel.Shared;
using ContentV2 = LorbeRel.Core.Models.NotificationCenter.Contracts.ContentV2;
using ContentType = LorbeRel.Core.Models.NotificationCenter.Contracts.ContentV2.ContentType;
using StyleType = LorbeRel.Core.Models.InAppNotifications.DynamicContent.StyleType;

public class ContentMapper : IInAppNotificationsContentMapper
{
    private readonly IInAppNotificationsContentValidator _contentValidator;

    public ContentMapper(IInAppNotificationsContentValidator contentValidator)
    {
        _contentValidator = contentValidator;
    }

    public async Task<Content?> Map(ContentV2.BaseContent[]? contentItems, Func<string, string> imagePathResolver)
    {
        // Both a null array and an empty array give null rather than an empty Content.
        if (contentItems.IsNullOrEmpty())
        {
            return null;
        }

        var content = new Content();

        // OrderBy is stable, so rows follow ascending Order and items with equal Order keep their
        // array position.
        foreach (var item in contentItems!.OrderBy(i => i.Order))
        {
            switch (item.Type)
            {
                // Paragraph items are skipped and add nothing to the result.
                case ContentType.Paragraph:
                    break;
                case ContentType.Image:
                    // Each image item overwrites ImageName and ImageUrl, so with several images
                    // the last in Order wins, though every one is still validated; an object
                    // tagged Image but not of class Image gives a null name.
                    content.ImageName = (item as ContentV2.Image)?.Name;
                    content.ImageUrl = await ResolveImage(imagePathResolver, content.ImageName);
                    break;
                default:
                    content.Add(await MapItem(item, imagePathResolver));
                    break;
            }
        }

        return content;
    }

    private async Task<string> ResolveImage(Func<string, string> imagePathResolver, string? imageName)
    {
        // A null name skips the resolver, but the empty string still goes through image
        // validation.
        var imageUrl = imageName is null ? string.Empty : imagePathResolver(imageName);
        await _contentValidator.ValidateImageAsync(imageUrl);

        return imageUrl;
    }

    /// <summary>
    /// Arms are tested top to bottom on the runtime class, so the first matching class decides the
    /// row kind. Any style other than Checkmark becomes Bullet, and the icon row's ImageName
    /// receives the resolved URL rather than the raw name. The cast to ContentWithMarkdown yields
    /// null, and so no markdown, when the item is not of that class.
    /// </summary>
    private async Task<BasicItem?> MapItem(ContentV2.BaseContent item, Func<string, string> imagePathResolver) => item switch
    {
        ContentV2.ContentWithStyle contentWithStyle => new BulletAndTextItem
        {
            Text = contentWithStyle.Text,
            Indent = contentWithStyle.Indent,
            Style = contentWithStyle.Style == ContentV2.StyleType.Checkmark ? StyleType.Checkmark : StyleType.Bullet,
            MarkdownItems = MapMarkdownItems(item as ContentV2.ContentWithMarkdown)
        },
        ContentV2.ContentWithImage contentWithImage => new IconAndTextItem
        {
            Text = contentWithImage.Text,
            Indent = contentWithImage.Indent,
            ImageName = await ResolveImage(imagePathResolver, contentWithImage.ImageName),
            MarkdownItems = MapMarkdownItems(item as ContentV2.ContentWithMarkdown)
        },
        ContentV2.ContentWithNumber contentWithNumber => new NumberAndTextItem
        {
            Text = contentWithNumber.Text,
            Indent = contentWithNumber.Indent,
            Number = contentWithNumber.Number,
            MarkdownItems = MapMarkdownItems(item as ContentV2.ContentWithMarkdown)
        },
        _ => MapSingleItem(item)
    };

    /// <summary>
    /// A null array gives an empty list; MapSingleItem results that are not ButtonItem, including
    /// null for unknown types, are dropped.
    /// </summary>
    private List<ButtonItem> MapButtonItems(ContentV2.Button[]? buttonsList)
    {
        var items = new List<ButtonItem>();

        if (buttonsList == null)
        {
            return items;
        }

        foreach (var item in buttonsList.OrderBy(i => i.Order))
        {
            if (MapSingleItem(item) is ButtonItem buttonItem)
            {
                items.Add(buttonItem);
            }
        }

        return items;
    }

    /// <summary>
    /// Children go back through MapSingleItem, so a block can hold any single item kind, including
    /// nested button groups; null results are skipped.
    /// </summary>
    private ButtonsBlock MapButtonsBlock(ContentV2.BaseContent[]? content)
    {
        var buttonsBlock = new ButtonsBlock();

        if (content == null)
        {
            return buttonsBlock;
        }

        foreach (var item in content.OrderBy(i => i.Order))
        {
            var basicItem = MapSingleItem(item);
            if (basicItem is not null)
            {
                buttonsBlock.Add(basicItem);
            }
        }

        return buttonsBlock;
    }

    private BasicItem? MapSingleItem(ContentV2.BaseContent item)
    {
        // Button tags use direct casts to ContentV2.Button, so an item tagged as a button but of
        // another class throws InvalidCastException, which the parser's general catch turns into a
        // failed parse; unknown tags give null.
        var newItem = item.Type switch
        {
            ContentType.Text => new BodyText { Text = item.Text },
            ContentType.Headline => new Headline { Text = item.Text },
            ContentType.ExtraText => new ExtraText { Text = item.Text },
            ContentType.PrimaryButton => new PrimaryButton
            {
                Text = item.Text,
                Hyperlink = ((ContentV2.Button)item).Hyperlink,
                AnalyticsKey = ((ContentV2.Button)item).Slug
            },
            ContentType.SecondaryButton =>
                new SecondaryButton
                {
                    Text = item.Text,
                    Hyperlink = ((ContentV2.Button)item).Hyperlink,
                    AnalyticsKey = ((ContentV2.Button)item).Slug
                },
            ContentType.ButtonsList => MapButtonsBlock(((item as ContentV2.BaseContentList)?.Content)),
            ContentType.Buttons => new ButtonsList { Items = MapButtonItems(((item as ContentV2.Buttons)?.ButtonsList)) },
            _ => (BasicItem?)null
        };

        // Markdown is attached only to results deriving from ExtendedText; other kinds ignore any
        // markdown on the item.
        if (newItem is ExtendedText extendedItem)
        {
            extendedItem.MarkdownItems = MapMarkdownItems(item as ContentV2.ContentWithMarkdown);
        }

        return newItem;
    }

    private MarkdownItem[] MapMarkdownItems(ContentV2.ContentWithMarkdown? contentWithMarkdown)
    {
        // A missing item, a null array and an empty array all give an empty array, never null.
        if (contentWithMarkdown is null || contentWithMarkdown.Markdown is null ||
            contentWithMarkdown.Markdown.Length == 0)
        {
            return Array.Empty<MarkdownItem>();
        }

        var items = new List<MarkdownItem>();

        for (var i = 0; i < contentWithMarkdown.Markdown.Length; ++i)
        {
            // Out-of-range or reversed bounds throw and abort the whole mapping, while overlap
            // with an already kept range only skips this entry. Example: text "Hello world"
            // (length 11) with ranges [0..4], [3..6] and [6..10] keeps the first and third,
            // because [3..6] overlaps [0..4].
            _contentValidator.ValidateMarkdown(contentWithMarkdown.Markdown[i], contentWithMarkdown.Text);
            if (_contentValidator.ValidateMarkdownBounds(items, contentWithMarkdown.Markdown[i]))
            {
                items.Add(
                    contentWithMarkdown.Markdown[i] switch
                    {
                        ContentV2.LinkMarkdownItem link => new LinkMarkdownItem
                        {
                            LowerBound = link.LowerBound,
                            UpperBound = link.UpperBound,
                            Link = link.Link,
                            AnalyticsKey = link.Slug
                        },
                        _ => new BoldMarkdownItem
                        {
                            LowerBound = contentWithMarkdown.Markdown[i].LowerBound,
                            UpperBound = contentWithMarkdown.Markdown[i].UpperBound
                        }
                    });
            }
        }

        return items.ToArray();
    }
}
