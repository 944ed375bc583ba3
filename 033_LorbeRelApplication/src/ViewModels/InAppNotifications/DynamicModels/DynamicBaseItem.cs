/*
 * View-model shapes for dynamic in-app notification content. A DynamicContent root holds the
 * notification's image details and an ordered observable list of DynamicBaseItem entries, and
 * block types nest further item or button lists inside it. Each collection is filled once, in its
 * constructor, from the sequence passed in. DynamicExtraText keeps text tokens and turns hyperlink
 * clicks into an InAppNotificationHyperlinkClicked event on the shared IEventFacade.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Caliburn.Micro;
using Melranex.UI.Controls.Controls.DynamicContent;
using LorbeRel.Core.Interfaces;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.InAppNotifications.DynamicModels;

/// <summary>
/// Common base for the dynamic items; Text defaults to an empty string, so items built with the
/// parameterless constructor, such as DynamicExtendedText subclasses, do not start with a null
/// Text.
/// </summary>
public class DynamicBaseItem
{
    public string Text { get; set; } = string.Empty;

    public DynamicBaseItem(string text)
    {
        Text = text;
    }

    public DynamicBaseItem()
    {
    }
}

public class DynamicExtendedText : DynamicBaseItem
{
    public DynamicMarkdownItem[] MarkdownItems { get; set; } = null!;

    public DynamicExtendedText()
    {
    }
}

public class DynamicMarkdownItem
{
    public int LowerBound { get; set; }
    public int UpperBound { get; set; }

    public DynamicMarkdownItem()
    {
    }
}

public class DynamicBoldMarkdownItem : DynamicMarkdownItem
{
    public DynamicBoldMarkdownItem()
    {
    }
}

public class DynamicLinkMarkdownItem : DynamicMarkdownItem
{
    public string Link { get; set; } = null!;
    public string AnalyticsKey { get; set; } = null!;

    public DynamicLinkMarkdownItem()
    {
    }
}

public class DynamicHeadline(string text) : DynamicBaseItem(text);

/// <summary>
/// Body text exposes its tokens through ItemText, a DynamicExtraText built from the same tokens and
/// event facade, so hyperlink clicks inside the body reach the facade; its own Text stays empty.
/// </summary>
public class DynamicBodyText(IEnumerable<TextToken> tokens, IEventFacade eventFacade) : DynamicExtendedText
{
    public DynamicExtraText ItemText { get; } = new(tokens, eventFacade);
}

public class DynamicBulletAndTextItem : DynamicGroupedContentItem
{
    public bool IsCheckmark { get; }

    public DynamicBulletAndTextItem(
        LorbeRel.Core.Models.InAppNotifications.DynamicContent.BulletAndTextItem bulletAndText,
        IEventFacade eventFacade)
        : base(bulletAndText, eventFacade)
    {
        // True only for the Checkmark style; any other style value leaves IsCheckmark false.
        IsCheckmark = bulletAndText.Style == LorbeRel.Core.Models.InAppNotifications.DynamicContent.StyleType.Checkmark;
    }
}

/// <summary>
/// Buttons keep the link and analytics key for subclasses; OnClick does nothing here, so a button
/// reacts to clicks only through an override.
/// </summary>
public abstract class DynamicButton(string text, string hyperLink, string analyticsKey) : DynamicBaseItem(text)
{
    protected readonly string HyperLink = hyperLink;
    protected readonly string AnalyticsKey = analyticsKey;

    public virtual void OnClick()
    {
    }
}

public class DynamicButtonsBlock : DynamicBaseItem
{
    public ObservableCollection<DynamicBaseItem> BlockItems { get; } = [];

    public DynamicButtonsBlock(IEnumerable<DynamicBaseItem> items)
    {
        BlockItems.AddRange(items);
    }
}

public class DynamicButtonsList : DynamicBaseItem
{
    public ObservableCollection<DynamicButton> Buttons { get; } = [];

    public DynamicButtonsList(IEnumerable<DynamicButton> buttons)
    {
        Buttons.AddRange(buttons);
    }
}

public class DynamicContent : PropertyChangedBase
{
    public LorbeRel.Core.Models.InAppNotifications.DynamicContent.Content Content { get; }

    /// <summary>
    /// HasImage and ImageUrl read through to Content on each access and raise no change
    /// notifications of their own.
    /// </summary>
    public bool HasImage => Content.HasImage;

    public string? ImageUrl => Content.ImageUrl;

    public ObservableCollection<DynamicBaseItem> ContentItems { get; } = [];

    public DynamicContent(LorbeRel.Core.Models.InAppNotifications.DynamicContent.Content content, IEnumerable<DynamicBaseItem> items)
    {
        Content = content;
        ContentItems.AddRange(items);
    }
}

public class DynamicExtraText : DynamicExtendedText
{
    private readonly IEventFacade _eventFacade;

    public ObservableCollection<TextToken> TextTokens { get; } = [];

    public DynamicExtraText(IEnumerable<TextToken> tokens, IEventFacade eventFacade)
    {
        _eventFacade = eventFacade;
        TextTokens.AddRange(tokens);
    }

    /// <summary>
    /// Forwards the clicked link and its analytics key from the event args as an
    /// InAppNotificationHyperlinkClicked event, awaiting the facade's publish.
    /// </summary>
    public async Task OnClick(HyperlinkClickedEventArgs args)
    {
        await _eventFacade.PublishAsync(
            new LorbeRel.Core.Models.Notifications.Other.InAppNotificationHyperlinkClicked(args.Link, args.AnalyticsKey));
    }
}

public class DynamicGroupedContentBlock : DynamicBaseItem
{
    public ObservableCollection<DynamicGroupedContentItem> BulletTypeItems { get; } = [];

    public DynamicGroupedContentBlock(IEnumerable<DynamicGroupedContentItem> items)
    {
        BulletTypeItems.AddRange(items);
    }
}
