using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Messages.Search;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.SidePanel;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.Search;

/// <summary>
/// Represents the view model for a search bar control.
/// </summary>
public class SearchBarViewModel : Screen
{
    private readonly IEventFacade _eventFacade;
    private bool _searchOpened;
    private string _searchValue;

    /// <summary>
    /// Initializes a new instance of the <see cref="SearchBarViewModel"/> class.
    /// </summary>
    public SearchBarViewModel(IEventFacade eventFacade)
    {
        _eventFacade = eventFacade;
        // Listening to its own change events means every SearchValue change, including
        // ClearSearch, publishes the new text without callers doing so.
        PropertyChanged += OnPropertyChanged;
    }

    /// <summary>
    /// Gets or sets a value indicating whether the search is opened.
    /// </summary>
    public bool SearchOpened
    {
        get => _searchOpened;
        set
        {
            if (_searchOpened == value)
            {
                return;
            }

            _searchOpened = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Gets or sets the search value.
    /// </summary>
    public string SearchValue
    {
        get => _searchValue;
        set
        {
            // Ordinal comparison, so a change in letter case alone still counts as new text and
            // triggers a new search.
            if (string.Equals(_searchValue, value, StringComparison.Ordinal))
            {
                return;
            }

            _searchValue = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Selects the upper item in the search results.
    /// </summary>
    /// <returns>A task representing the asynchronous operation.</returns>
    [Obsolete("Cleanup with new UI")]
    public Task SelectUpperItem()
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// Selects the lower item in the search results.
    /// </summary>
    /// <returns>A task representing the asynchronous operation.</returns>
    [Obsolete("Cleanup with new UI")]
    public Task SelectLowerItem()
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// Selects the selected item in the search results.
    /// </summary>
    /// <returns>A task representing the asynchronous operation.</returns>
    [Obsolete("Cleanup with new UI")]
    public Task SelectSelectedItem()
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// Clears the search value and results.
    /// </summary>
    public void ClearSearch()
    {
        // Empty rather than null, so handlers reading the text length see zero instead of failing.
        SearchValue = "";
    }

    /// <summary>
    /// Called when the search value is changed.
    /// </summary>
    /// <param name="sender">The object that raised the event.</param>
    /// <returns>A task representing the asynchronous operation.</returns>
    public async Task OnTextChanged(object sender)
    {
        // The view passes the text itself as sender; any non-string sender is ignored.
        if (sender is string searchValue)
        {
            // This path publishes even when the text equals SearchValue, while the property path
            // publishes only on a real change, so the same text can be published twice.
            await SearchValueChanged(searchValue);
        }
    }

    private async Task SearchValueChanged(string searchValue)
    {
        await _eventFacade.PublishOnUIThreadAsync(new SearchValueChanged(searchValue));
    }

    private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(SearchValue))
        {
            // Fire and forget from a synchronous event handler; publish failures are swallowed.
            SearchValueChanged(SearchValue).SafeIgnore();
        }
    }
}
