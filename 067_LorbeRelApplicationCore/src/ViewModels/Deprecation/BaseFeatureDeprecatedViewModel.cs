/*
 * Base for screens that tell the user a feature is deprecated and offer an in-app update.
 * UpdateApplication starts the update; after that, only updater messages move the screen through
 * its states. Found leads to downloading, downloaded leads to installing, "no update" shows an
 * error, "later" resets the screen, and a user-input request swaps the update button for an action
 * button. All handlers only set bindable flags and texts, and each returns a completed task.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.ViewModels.Common;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Messages.Updates;
using LorbeRel.Core.Updates;
using LorbeRel.Resources;
using LorbeRel.Shared;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.Deprecation
{
    public abstract class BaseFeatureDeprecatedViewModel : ThemeAwareScreen,
        IHandle<UpdateFoundMessage>,
        IHandle<FoundNoUpdateMessage>,
        IHandle<UpdateDownloadedMessage>,
        IHandle<UpdateLaterMessage>,
        IHandle<UpdateFoundMessageV2>,
        IHandle<UpdateDownloadedMessageV2>,
        IHandle<NoUpdatesFoundMessage>,
        IHandle<UpdaterRequiredUserInputMessage>
    {
        private readonly IAppUpdateChecker _appUpdateChecker;
        private readonly IEventFacade _eventFacade;
        private bool _isUpdatingInProgress;
        private bool _showError;
        private bool _showUpdateButton;
        private string _currentUpdateActionText;
        private string? _subHeaderText;

        private string _userActionButtonText;
        private bool _showUserActionButton;
        /// <summary>
        /// The message type that ExecuteUserAction creates and publishes. Null until an
        /// UpdaterRequiredUserInputMessage arrives.
        /// </summary>
        private Type? _userAction;

        /// <summary>
        /// Read in the constructor through SetDefaultState, before the derived constructor body
        /// runs, so fields that body sets are still at their default values there.
        /// </summary>
        protected abstract string InitialSubHeaderText { get; }

        public bool ShowUserActionButton
        {
            get => _showUserActionButton; 
            set => Set(ref _showUserActionButton, value);
        }
        public string UserActionButtonText
        {
            get => _userActionButtonText;
            set => Set(ref _userActionButtonText, value);
        }

        public bool IsUpdatingInProgress
        {
            get => _isUpdatingInProgress;
            set => Set(ref _isUpdatingInProgress, value);
        }

        public bool ShowError
        {
            get => _showError;
            set => Set(ref _showError, value);
        }

        public bool ShowUpdateButton
        {
            get => _showUpdateButton;
            set => Set(ref _showUpdateButton, value);
        }

        public string CurrentUpdateActionText
        {
            get => _currentUpdateActionText;
            set => Set(ref _currentUpdateActionText, value);
        }

        public string? SubHeaderText
        {
            get => _subHeaderText;
            set => Set(ref _subHeaderText, value);
        }

        protected BaseFeatureDeprecatedViewModel(IAppUpdateChecker appUpdateChecker, IEventFacade eventFacade)
        {
            _appUpdateChecker = appUpdateChecker;
            _eventFacade = eventFacade;
            SetDefaultState();
        }

        public virtual async Task UpdateApplication()
        {
            // Clears any earlier "no update" error before the new attempt starts.
            ShowError = false;
            IsUpdatingInProgress = true;
            CurrentUpdateActionText = TranslationKeys.AppUpdater_Connecting.GetValue();
            // Progress after this point arrives only through the handlers below, not through this
            // call's result.
            await _appUpdateChecker.UpdateApplicationWithChannel1();
        }

        public async Task ExecuteUserAction()
        {
            // Activator.CreateInstance needs a stored type with a public parameterless
            // constructor. It throws if no UpdaterRequiredUserInputMessage has set the type yet.
            await _eventFacade.PublishOnUIThreadAsync(Activator.CreateInstance(_userAction), nameof(ExecuteUserAction));
        }

        public async Task HandleAsync(UpdateFoundMessage message, CancellationToken cancellationToken)
        {
            CurrentUpdateActionText = TranslationKeys.AppUpdater_Downloading.GetValue();
            await Task.CompletedTask;
        }

        public async Task HandleAsync(UpdateFoundMessageV2 message, CancellationToken cancellationToken)
        {
            CurrentUpdateActionText = TranslationKeys.AppUpdater_Downloading.GetValue();
            await Task.CompletedTask;
        }

        public async Task HandleAsync(FoundNoUpdateMessage message, CancellationToken cancellationToken)
        {
            // Ends the progress display and shows the error. The update button stays visible, so
            // the user can try again.
            IsUpdatingInProgress = false;
            ShowError = true;
            await Task.CompletedTask;
        }

        public async Task HandleAsync(NoUpdatesFoundMessage message, CancellationToken cancellationToken)
        {
            IsUpdatingInProgress = false;
            ShowError = true;
            await Task.CompletedTask;
        }

        public async Task HandleAsync(UpdateDownloadedMessage message, CancellationToken cancellationToken)
        {
            // The first downloaded message clears the progress text. The V2 message instead
            // switches it to the installing text.
            CurrentUpdateActionText = string.Empty;
            await Task.CompletedTask;
        }

        public async Task HandleAsync(UpdateDownloadedMessageV2 message, CancellationToken cancellationToken)
        {
            CurrentUpdateActionText = TranslationKeys.AppUpdater_Installing.GetValue();
            await Task.CompletedTask;
        }

        public async Task HandleAsync(UpdateLaterMessage message, CancellationToken cancellationToken)
        {
            // Restores the buttons and sub-header. CurrentUpdateActionText and the stored user
            // action are left as they are.
            SetDefaultState();
            await Task.CompletedTask;
        }

        public async Task HandleAsync(UpdaterRequiredUserInputMessage message, CancellationToken cancellationToken)
        {
            _userAction = message.Action;
            // Hides the update button, shows the action button labelled with the message's action
            // name, and stops the progress display.
            ShowUpdateButton = false;
            ShowUserActionButton = true;
            IsUpdatingInProgress = false;
            UserActionButtonText = message.ActionName;
            await Task.CompletedTask;
        }

        private void SetDefaultState()
        {
            // Shows the update button with no progress, no error and no user-action button, and
            // the derived class's sub-header.
            ShowUpdateButton = true;
            ShowUserActionButton = false;
            IsUpdatingInProgress = false;
            ShowError = false;
            SubHeaderText = InitialSubHeaderText;
        }
    }
}
