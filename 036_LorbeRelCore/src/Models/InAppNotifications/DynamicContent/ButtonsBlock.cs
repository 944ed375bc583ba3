/*
 * Container that groups buttons: consecutive ButtonItems added through Add share one ButtonsList,
 * while ExtraText entries go straight into Items and break the run. Other item types and null are
 * ignored without error.
 */
#nullable enable
using System.Collections.Generic;
using System.Linq;

namespace LorbeRel.Core.Models.InAppNotifications.DynamicContent;

public class ButtonsBlock : BasicItem
{
    public IList<BasicItem> Items { get; set; } = new List<BasicItem>();

    public ButtonsBlock()
    {
        Type = Enums.ContentType.ButtonsBlock;
    }

    public void Add(BasicItem newItem)
    {
        if (newItem is ButtonItem item)
        {
            AddButton(item);
        }

        if (newItem is ExtraText buttonsListItem)
        {
            Items.Add(buttonsListItem);
        }
    }

    private void AddButton(ButtonItem button)
    {
        // Example: adding Primary, Secondary, ExtraText, Primary gives [ButtonsList(Primary,
        // Secondary), ExtraText, ButtonsList(Primary)].
        if (Items.LastOrDefault() is ButtonsList buttonsList)
        {
            buttonsList.Items.Add(button);
        }
        else
        {
            // The collection initializer adds to the list already created by ButtonsList's
            // property initializer.
            Items.Add(new ButtonsList { Items = { button } });
        }
    }
}
