using System.ComponentModel;
using System.Windows.Input;

namespace BrareVan.LorbeRel.Shell.Abstractions.TitleBar;

/// <summary>
/// A title bar icon button: its command, badge state and count.
/// </summary>
public interface IIconButtonDataContext : INotifyPropertyChanged
{
    ICommand? Command { get; }

    IconButtonState State { get; }

    int Count { get; }
}
