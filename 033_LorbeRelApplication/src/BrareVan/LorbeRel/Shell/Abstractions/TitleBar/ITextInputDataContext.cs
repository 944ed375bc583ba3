/*
 * Bindable search text with change notification, a read-only flag for active search, and async
 * commands for clicking the box and for clearing it and refocusing.
 */
using System.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace BrareVan.LorbeRel.Shell.Abstractions.TitleBar;

/// <summary>
/// The title bar search box.
/// </summary>
public interface ITextInputDataContext : INotifyPropertyChanged
{
    string Value { get; set; }

    bool IsSearchActive { get; }

    IAsyncRelayCommand TextBoxClickedCommand { get; }

    IAsyncRelayCommand ClearValueAndFocusCommand { get; }
}
