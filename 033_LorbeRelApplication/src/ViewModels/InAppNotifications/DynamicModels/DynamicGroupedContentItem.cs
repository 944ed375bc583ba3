/*
 * A grouped row passes its text to the base class, keeps the item's indentation, and turns the
 * text plus its markdown items into tokens handed to the event facade. Two subclasses add an image
 * name or a number on top. They use primary constructors, whose parameters go straight to the base
 * constructor and also initialize their extra property.
 */
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Models.InAppNotifications.DynamicContent;

namespace LorbeRel.Application.ViewModels.InAppNotifications.DynamicModels;

/// <summary>
/// Row of a grouped content block: its text as clickable tokens, with the row's indentation.
/// </summary>
public class DynamicGroupedContentItem : DynamicBaseItem
{
    public DynamicGroupedContentItem(GroupedContentItem item, IEventFacade eventFacade)
        : base(item.Text)
    {
        Indent = item.Indent;
        // Tokens come from both the raw text and the markdown items, and the event facade is
        // handed to the resulting text object.
        ItemText = new DynamicExtraText(TextTokens.GetTextTokens(item.Text, item.MarkdownItems), eventFacade);
    }

    public Indentation Indent { get; }

    public DynamicExtraText ItemText { get; }
}

public class DynamicIconAndTextItem(IconAndTextItem item, IEventFacade eventFacade)
    : DynamicGroupedContentItem(item, eventFacade)
{
    public string ImageName { get; } = item.ImageName;
}

public class DynamicNumberAndTextItem(NumberAndTextItem item, IEventFacade eventFacade)
    : DynamicGroupedContentItem(item, eventFacade)
{
    public int Number { get; } = item.Number;
}
