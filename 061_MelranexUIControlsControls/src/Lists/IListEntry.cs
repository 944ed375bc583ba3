namespace Melranex.UI.Controls.Controls.Lists;

/// <summary>
/// An entry of the library's lists and combo boxes: its text and which of its icons show. The item
/// template selector picks the icon-only template for a left icon with no text.
/// </summary>
public interface IListEntry
{
    bool ShowLeftIcon { get; }

    bool ShowRightIcon { get; }

    string Text { get; }
}
