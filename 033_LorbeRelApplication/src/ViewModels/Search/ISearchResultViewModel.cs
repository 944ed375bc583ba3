/*
 * Contract for a search box: an editable Value, a read-only active flag, and an async
 * clear-and-focus command, all with change notification.
 */
using System.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace LorbeRel.Application.ViewModels.Search;

public interface ISearchResultViewModel : INotifyPropertyChanged
{
    IAsyncRelayCommand ClearValueAndFocusCommand { get; }
    string Value { get; set; }
    bool IsSearchActive { get; }
}
