/*
 * Holds the title-bar search text and whether search mode is on. Search turns on when the text
 * becomes non-empty, when the box is clicked, or when an ActivateSearch message arrives. It turns
 * off only through the clear command or a ClearAndDeactivateSearch message. A click on the box
 * also publishes a tab analytics event.
 */
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Shell.Abstractions.TitleBar;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Messages.Search;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Application.ViewModels.Search;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.ViewModels.Search;

public class SearchResultViewModel : Caliburn.Micro.Screen, ITextInputDataContext, ISearchResultViewModel,
    IEventHandler<ClearAndDeactivateSearch>, IEventHandler<ActivateSearch>
{
    private readonly IEventFacade _eventFacade;
    private string _value = string.Empty;
    private bool _isSearchActive;

    public IAsyncRelayCommand TextBoxClickedCommand { get; }

    public IAsyncRelayCommand ClearValueAndFocusCommand { get; }

    public string Value
    {
        get => _value;
        set
        {
            // The comparison is ordinal, so a change in letter case alone counts as a new value
            // and raises notifications.
            if (string.Equals(_value, value, StringComparison.Ordinal))
            {
                return;
            }

            _value = value;
            // Runs before the Value notification, so when typing turns search on, the
            // IsSearchActive change is raised first.
            OnValueChanged();
            NotifyOfPropertyChange();
        }
    }

    public bool IsSearchActive
    {
        get => _isSearchActive;
        private set
        {
            if (_isSearchActive == value)
            {
                return;
            }

            _isSearchActive = value;
            NotifyOfPropertyChange();
        }
    }

    public SearchResultViewModel(ICommandFactory commandFactory, IEventFacade eventFacade)
    {
        TextBoxClickedCommand = commandFactory.Create(nameof(TextBoxClickedCommand), TextBoxClickedCommandHandler);
        ClearValueAndFocusCommand = commandFactory.Create(nameof(ClearValueAndFocusCommand),
            ClearValueAndFocusCommandHandler);

        _eventFacade = eventFacade;
    }

    public Task Handle(ClearAndDeactivateSearch notification, CancellationToken ct)
    {
        // Reuses the command handler, so the message and the button reset state the same way.
        return ClearValueAndFocusCommandHandler(ct);
    }

    public Task Handle(ActivateSearch notification, CancellationToken cancellationToken)
    {
        TryActivateSearch();
        return Task.CompletedTask;
    }

    private void OnValueChanged()
    {
        // Deleting the text down to empty does not turn search off; IsSearchActive stays true
        // until ClearValueAndFocusCommandHandler runs.
        if (!string.IsNullOrEmpty(Value))
        {
            TryActivateSearch();
        }
    }

    private Task ClearValueAndFocusCommandHandler(CancellationToken cancellationToken)
    {
        // Value is cleared first; since it is now empty, OnValueChanged does not reactivate
        // search, and the next line switches search off.
        Value = string.Empty;
        IsSearchActive = false;
        return Task.CompletedTask;
    }

    private Task TextBoxClickedCommandHandler(CancellationToken cancellationToken)
    {
        TryActivateSearch();
        _eventFacade.PublishAndForget(new AnalyticsEvent(
            UIAnalyticItemType.Tab,
            "search",
            "home_screen"
        ), cancellationToken);
        return Task.CompletedTask;
    }

    private void TryActivateSearch()
    {
        if (!IsSearchActive)
        {
            IsSearchActive = true;
        }
    }
}
