/*
 * Holds one combo-button list entry: display text, an integer duration, and left and right icon
 * settings, all settable after construction.
 */
using Melranex.UI.Controls.Controls.Icons;
using Melranex.UI.Controls.Controls.Lists;

namespace LorbeRel.Application.ViewModels.Dashboard.VPN;

public class ComboButtonEntry : IListEntry
{
    public ComboButtonEntry(string text, int duration)
    {
        Text = text;
        Duration = duration;
    }

    public int Duration { get; set; }
    public bool ShowLeftIcon { get; set; }
    public bool ShowRightIcon { get; set; }
    public IconTypes LeftIconType { get; set; }
    public FlagIconType LeftFlagIconType { get; set; }
    public IconTypes RightIconType { get; set; }
    public string Text { get; set; }

    /// <summary>
    /// The entry displays as its Text.
    /// </summary>
    public override string ToString()
    {
        return Text;
    }
}
