/*
 * Ordered run of buttons tagged with content type Buttons; ButtonsBlock creates these and appends
 * to them.
 */
#nullable enable

using System.Collections.Generic;

namespace LorbeRel.Core.Models.InAppNotifications.DynamicContent;

public class ButtonsList : BasicItem
{
    public IList<ButtonItem> Items { get; set; } = new List<ButtonItem>();

    public ButtonsList()
    {
        Type = Enums.ContentType.Buttons;
    }

}
