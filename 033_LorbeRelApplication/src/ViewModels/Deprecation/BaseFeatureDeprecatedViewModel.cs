/*
 * Base Caliburn.Micro screen that runs an in-app update flow and shows its progress through
 * bindable flags and texts. The constructor registers a language-change callback, sets the default
 * button state and subscribes to four updater events on the shell synchronization context.
 * UpdateApplication clears any error, marks progress and starts the updater; UpdateFound and
 * UpdateDownloaded then advance the status text, NoUpdateWasFound ends progress with an error, and
 * UpdaterRequiredUserInput swaps the update button for a user-action button whose stored message
 * ExecuteUserAction publishes. Derived classes supply the initial sub-header text and the
 * language-change handling.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Core.Messages.Updates;
using LorbeRel.Core.Updates;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.Deprecation;

public abstract class BaseFeatureDeprecatedViewModel : Screen
{
    private readonly IAppUpdateChecker _appUpdateChecker;
    private readonly IEventFacade _eventFacade;
    private readonly ITranslationProvider _translationProvider;
    private bool _showUserActionButton;
    private string _userActionButtonText;
    private bool _isUpdatingInProgress;
    private bool _showError;
    private bool _showUpdateButton;
    private string _currentUpdateActionText;
    private string _subHeaderText;
    /// <summary>
    /// Payload from the last UpdaterRequiredUserInput event; it stays null until that event arrives
    /// and is published again by ExecuteUserAction.
    /// </summary>
    private object? _userActionMessage;

    public bool ShowUserActionButton
    {
        get => _showUserActionButton;
        set
        {
            // Each setter returns early on an equal value, so the view is notified only on a real
            // change.
            if (_showUserActionButton == value)
            {
                return;
            }

            _showUserActionButton = value;
            NotifyOfPropertyChange(nameof(ShowUserActionButton));
        }
    }

    public string UserActionButtonText
    {
        get => _userActionButtonText;
        set
        {
            // string.Equals treats two nulls as equal and compares ordinally, so setting the same
            // text twice raises no notification.
            if (string.Equals(_userActionButtonText, value))
            {
                return;
            }

            _userActionButtonText = value;
            NotifyOfPropertyChange(nameof(UserActionButtonText));
        }
    }

    public bool IsUpdatingInProgress
    {
        get => _isUpdatingInProgress;
        set
        {
            if (_isUpdatingInProgress == value)
            {
                return;
            }

            _isUpdatingInProgress = value;
            NotifyOfPropertyChange(nameof(IsUpdatingInProgress));
        }
    }

    public bool ShowError
    {
        get => _showError;
        set
        {
            if (_showError == value)
            {
                return;
            }

            _showError = value;
            NotifyOfPropertyChange(nameof(ShowError));
        }
    }

    public bool ShowUpdateButton
    {
        get => _showUpdateButton;
        set
        {
            if (_showUpdateButton == value)
            {
                return;
            }

            _showUpdateButton = value;
            NotifyOfPropertyChange(nameof(ShowUpdateButton));
        }
    }

    public string CurrentUpdateActionText
    {
        get => _currentUpdateActionText;
        set
        {
            if (string.Equals(_currentUpdateActionText, value))
            {
                return;
            }

            _currentUpdateActionText = value;

            NotifyOfPropertyChange(nameof(CurrentUpdateActionText));
        }
    }
    
    public string SubHeaderText
    {
        get => _subHeaderText;
        set
        {
            if (string.Equals(_subHeaderText, value))
            {
                return;
            }

            _subHeaderText = value;

            NotifyOfPropertyChange(nameof(SubHeaderText));
        }
    }

    /// <summary>
    /// This is read from the base constructor through SetDefaultState, so overrides run before the
    /// derived constructor body and cannot rely on fields that body sets.
    /// </summary>
    protected abstract string InitialSubHeaderText { get; }

    protected BaseFeatureDeprecatedViewModel(
        IAppUpdateChecker appUpdateChecker,
        IEventFacade eventFacade,
        ITranslationProvider translationProvider)
    {
        _appUpdateChecker = appUpdateChecker;
        _eventFacade = eventFacade;
        _translationProvider = translationProvider;
        // Dispose passes the same method group to StopExecutingOnLanguageChanged to remove this
        // registration.
        _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);

        SetDefaultState();

        // Passing the shell context makes the Handle methods run there, so the property
        // notifications they raise reach the bound view on that context.
        _eventFacade.Subscribe<UpdateDownloaded>(Handle, ShellSynchronizationContext.Current);
        _eventFacade.Subscribe<UpdateFound>(Handle, ShellSynchronizationContext.Current);
        _eventFacade.Subscribe<NoUpdateWasFound>(Handle, ShellSynchronizationContext.Current);
        _eventFacade.Subscribe<UpdaterRequiredUserInput>(Handle, ShellSynchronizationContext.Current);
    }

    public virtual async Task UpdateApplication()
    {
        ShowError = false;
        IsUpdatingInProgress = true;
        // The status starts at Checking; UpdateFound moves it to Downloading and UpdateDownloaded
        // to Installing.
        CurrentUpdateActionText = TranslationKeys.UpdateAvailable_Status_Checking.GetEnumValue();
        // No result is read here; progress and outcome change only in the Handle methods below.
        await _appUpdateChecker.UpdateApplicationWithChannel1();
    }

    public async Task ExecuteUserAction()
    {
        // The cast throws InvalidCastException if the stored object is not null and does not
        // implement IBaseEvent.
        await _eventFacade.Publish((IBaseEvent)_userActionMessage);
    }

    public Task Handle(UpdateFound message, CancellationToken cancellationToken)
    {
        CurrentUpdateActionText = TranslationKeys.UpdateAvailable_Status_Downloading.GetEnumValue();

        return Task.CompletedTask;
    }

    public Task Handle(NoUpdateWasFound message, CancellationToken cancellationToken)
    {
        // Progress ends with the error shown; the next UpdateApplication call clears ShowError
        // again.
        IsUpdatingInProgress = false;
        ShowError = true;

        return Task.CompletedTask;
    }

    public Task Handle(UpdateDownloaded message, CancellationToken cancellationToken)
    {
        CurrentUpdateActionText = TranslationKeys.UpdateAvailable_Status_Installing.GetEnumValue();

        return Task.CompletedTask;
    }

    public Task Handle(UpdaterRequiredUserInput message, CancellationToken cancellationToken)
    {
        // The message is stored before the button is shown, so ExecuteUserAction has something to
        // publish once the button is visible.
        _userActionMessage = message.ActionMessage;
        ShowUpdateButton = false;
        ShowUserActionButton = true;
        IsUpdatingInProgress = false;
        UserActionButtonText = message.ActionName;

        return Task.CompletedTask;
    }

    protected abstract void HandleLanguageChanged(object? sender, EventArgs e);

    private void SetDefaultState()
    {
        // Default state: the update button is shown, the user-action button is hidden, and there
        // is no progress and no error.
        ShowUpdateButton = true;
        ShowUserActionButton = false;
        IsUpdatingInProgress = false;
        ShowError = false;
        SubHeaderText = InitialSubHeaderText;
    }

    public void Dispose()
    {
        // Only the language callback is removed here.
        _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
    }
}
