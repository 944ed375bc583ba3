/*
 * Converts notification content models into dynamic view-model items and passes one event facade
 * down to every item that takes it. MapDynamicContent walks the top-level items and hands nested
 * collections to the other mappers: button lists go to MapDynamicButtons, button blocks to
 * MapDynamicTypes and grouped blocks to MapGroupedItems. Each mapper turns items of unhandled
 * kinds into null and drops them. Outputs therefore keep input order but can be shorter than the
 * input.
 */
using System.Collections.Generic;
using System.Linq;
using LorbeRel.Application.ViewModels.InAppNotifications.DynamicModels;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Models.InAppNotifications.DynamicContent;

namespace LorbeRel.Application.ViewModels.InAppNotifications;

public static class DynamicTypesMapper
{
    /// <summary>
    /// Returns null for null content. Otherwise the result wraps both the source content and the
    /// mapped items.
    /// </summary>
    public static DynamicContent? MapDynamicContent(Content? content, IEventFacade eventFacade)
    {
        if (content is null)
        {
            return null;
        }

        var contentItems = new List<DynamicBaseItem>();

        foreach (var item in content.ContentItems)
        {
            // The case is chosen by runtime type. Text items get their tokens from
            // TextTokens.GetTextTokens, built from the text and its markdown items. Any kind not
            // listed yields null.
            var model = item switch
            {
                BodyText bodyText => new DynamicBodyText(
                    TextTokens.GetTextTokens(bodyText.Text, bodyText.MarkdownItems),
                    eventFacade
                ),
                ExtraText extraText => new DynamicExtraText(
                    TextTokens.GetTextTokens(extraText.Text, extraText.MarkdownItems),
                    eventFacade
                ),
                PrimaryButton primaryButton => new DynamicPrimaryButton(
                    primaryButton.Text,
                    primaryButton.Hyperlink,
                    primaryButton.AnalyticsKey,
                    eventFacade
                ),
                SecondaryButton secondaryButton => new DynamicSecondaryButton(
                    secondaryButton.Text,
                    secondaryButton.Hyperlink,
                    secondaryButton.AnalyticsKey,
                    eventFacade
                ),
                ButtonsList buttonsList => new DynamicButtonsList(
                    MapDynamicButtons(buttonsList.Items, eventFacade)
                ),
                ButtonsBlock buttonsBlock => new DynamicButtonsBlock(
                    MapDynamicTypes(buttonsBlock.Items, eventFacade)
                ),
                GroupedContentBlock groupedContentBlock => new DynamicGroupedContentBlock(
                    MapGroupedItems(groupedContentBlock.Items, eventFacade)
                ),
                Headline headline => new DynamicHeadline(headline.Text),
                _ => default(DynamicBaseItem)
            };
            // Skipping nulls makes an unknown item kind vanish without notice: three source items
            // with one unrecognised kind give two mapped items.
            if (model is not null)
            {
                contentItems.Add(model);
            }
        }

        return new DynamicContent(content, contentItems);
    }

    public static DynamicGroupedContentItem? MapGroupedItem(
        GroupedContentItem item,
        IEventFacade eventFacade
    )
    {
        // Items of any type other than the three listed map to null, which callers must handle.
        return item switch
        {
            IconAndTextItem iconTextModel => new DynamicIconAndTextItem(iconTextModel, eventFacade),
            BulletAndTextItem bulletTextModel => new DynamicBulletAndTextItem(
                bulletTextModel,
                eventFacade
            ),
            NumberAndTextItem numberTextModel => new DynamicNumberAndTextItem(
                numberTextModel,
                eventFacade
            ),
            _ => default
        };
    }

    public static IList<DynamicGroupedContentItem> MapGroupedItems(
        IEnumerable<GroupedContentItem> items,
        IEventFacade eventFacade
    )
    {
        var model = new List<DynamicGroupedContentItem>();
        // Filters out the null results of MapGroupedItem, so the returned list holds only mapped
        // items, in source order.
        foreach (var item in items)
        {
            var dynamicItem = MapGroupedItem(item, eventFacade);
            if (dynamicItem != null)
            {
                model.Add(dynamicItem);
            }
        }
        return model;
    }

    public static IEnumerable<DynamicBaseItem> MapDynamicTypes(
        IList<BasicItem> items,
        IEventFacade eventFacade
    )
    {
        // This mapping is narrower than MapDynamicContent: only button lists and extra text are
        // mapped here. A block of [ButtonsList, Headline, ExtraText] therefore yields two items.
        // The result is materialised with ToList, so it is built once, at call time.
        return items
            .Select(item =>
                item switch
                {
                    ButtonsList buttonsList => new DynamicButtonsList(
                        MapDynamicButtons(buttonsList.Items, eventFacade)
                    ),
                    ExtraText extraText => new DynamicExtraText(
                        eventFacade: eventFacade,
                        tokens: TextTokens.GetTextTokens(extraText.Text, extraText.MarkdownItems)
                    ),
                    _ => default(DynamicBaseItem)
                }
            )
            .Where(item => item is not null)
            .ToList()!;
    }

    public static IEnumerable<DynamicButton> MapDynamicButtons(
        IEnumerable<ButtonItem> buttons,
        IEventFacade eventFacade
    )
    {
        // Buttons are told apart by their Type value rather than by runtime type. Any value other
        // than PrimaryButton or SecondaryButton is dropped, and both kinds take the same text,
        // hyperlink and analytics key fields.
        return buttons
            .Select(button =>
                button.Type switch
                {
                    ContentType.PrimaryButton => new DynamicPrimaryButton(
                        text: button.Text,
                        hyperlink: button.Hyperlink,
                        eventKey: button.AnalyticsKey,
                        eventFacade: eventFacade
                    ),
                    ContentType.SecondaryButton => new DynamicSecondaryButton(
                        text: button.Text,
                        hyperlink: button.Hyperlink,
                        eventKey: button.AnalyticsKey,
                        eventFacade: eventFacade
                    ),
                    _ => default(DynamicButton)
                }
            )
            .Where(button => button is not null)
            .ToList()!;
    }
}
