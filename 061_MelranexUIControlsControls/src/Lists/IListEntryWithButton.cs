using System.Windows.Controls;

namespace Melranex.UI.Controls.Controls.Lists;

/// <summary>
/// A list entry that carries a button of its own, shown at the end of the row.
/// </summary>
public interface IListEntryWithButton : IListEntry
{
    Button Button { get; }
}
