using Melranex.UI.Controls.Controls.Icons;

namespace LorbeRel.Application.Localization.Controls;

/// <summary>
/// Shared base for list entries. ToString returns Text, so lists that display items through
/// ToString show the translated text.
/// </summary>
public class ListEntryBase : PropertyChangedBase, Melranex.UI.Controls.Controls.Lists.IListEntry
{
    /// <summary>
    /// If set FYI to True left icon of that type will be shown if existing of that type.
    /// </summary>
    public bool ShowLeftIcon { get; set; }

    /// <summary>
    /// If set FYI to True right icon of that type will be shown if existing of that type.
    /// </summary>
    public bool ShowRightIcon { get; set; }

    public IconTypes LeftIconType { get; set; }

    public FlagType LeftFlagIconType { get; set; }

    public IconTypes RightIconType { get; set; }

    public string Text { get; set => SetField(ref field, value); } = string.Empty;

    /// <summary>
    /// Setting Text to a new value raises PropertyChanged.
    /// </summary>
    public override string ToString()
    {
        return Text;
    }
}
