/*
 * Builds the ordered content of a notification body. Content.Add appends plain items as they come
 * but gathers consecutive grouped items, the bullet and numbered lines, into one
 * GroupedContentBlock that takes the first item's Type, so a run of grouped lines becomes a single
 * entry. Markdown items mark bold or link spans in an ExtendedText by lower and upper bounds.
 */
using System.Collections.Generic;
using System.Linq;
using LorbeRel.Core.Common;
using LorbeRel.Core.Enums;
using LorbeRel.Shared;

namespace LorbeRel.Core.Models.InAppNotifications.DynamicContent;

public class Content
{
    public string ImageName { get; set; }

    public string ImageUrl { get; set; }

    /// <summary>
    /// Only ImageName decides this; an ImageUrl alone does not count as an image.
    /// </summary>
    public bool HasImage => !ImageName.IsNullOrWhiteSpace();

    public IList<BasicItem> ContentItems { get; set; } = new List<BasicItem>();

    /// <summary>
    /// Null items are ignored; grouped items go through AddGroupedItem, and everything else is
    /// appended as is.
    /// </summary>
    public void Add(BasicItem newItem)
    {
        if (newItem == null)
        {
            return;
        }

        if (newItem is GroupedContentItem groupedNewItem)
        {
            AddGroupedItem(groupedNewItem);
        }
        else
        {
            ContentItems.Add(newItem);
        }
    }

    private void AddGroupedItem(GroupedContentItem groupedNewItem)
    {
        // A grouped item joins the last block whatever that block's Type, so a numbered item right
        // after bullets lands in the bullet block. A plain item in between ends the run, and the
        // next grouped item opens a new block.
        if (ContentItems.LastOrDefault() is GroupedContentBlock lastBlock)
        {
            lastBlock.Items.Add(groupedNewItem);
        }
        else
        {
            ContentItems.Add(new GroupedContentBlock(groupedNewItem));
        }
    }
}

public class BasicItem
{
    public ContentType Type { get; set; } = ContentType.BaseItem;

    public string Text { get; set; } = string.Empty;
}

public class ButtonItem : BasicItem
{
    public string Hyperlink { get; set; }

    public string AnalyticsKey { get; set; }
}

public sealed class ButtonItemEventArgs : System.EventArgs
{
    public string Hyperlink { get; }

    public ButtonItemEventArgs(string hyperLink)
    {
        Hyperlink = hyperLink;
    }
}

public class ExtendedText : BasicItem
{
    public MarkdownItem[] MarkdownItems { get; set; }
}

public class MarkdownItem
{
    public int LowerBound { get; set; }

    public int UpperBound { get; set; }
}

public class BoldMarkdownItem : MarkdownItem
{
}

public class LinkMarkdownItem : MarkdownItem
{
    public string Link { get; set; }

    public string AnalyticsKey { get; set; }
}

public class GroupedContentItem : ExtendedText
{
    public Indentation Indent { get; set; }
}

public class GroupedContentBlock : BasicItem
{
    public IList<GroupedContentItem> Items { get; set; } = new List<GroupedContentItem>();

    public GroupedContentBlock()
    {
    }

    public GroupedContentBlock(GroupedContentItem initialItem)
    {
        Type = initialItem.Type;
        Items.Add(initialItem);
    }
}

public class BulletAndTextItem : GroupedContentItem
{
    public StyleType Style { get; set; }

    public BulletAndTextItem()
    {
        Type = ContentType.BulletAndText;
    }
}

public class NumberAndTextItem : GroupedContentItem
{
    public int Number { get; set; }

    public NumberAndTextItem()
    {
        Type = ContentType.NumberAndText;
    }
}
