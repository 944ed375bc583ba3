/*
 * Backs the change-password action in account settings. A click logs a journey event and reads the
 * account settings URL from remote config. The trust pass provider extends that URL, and the
 * result opens in a browser. CurrentUserViewModel is replaced on every user or status change, with
 * an empty UserViewModel when logged out.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.Infrastructure.Settings.Options.Localized;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.LorbeRel.Shell.Abstractions;
using LorbeRel.Application.Commands;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Interfaces.TrustPass;

#nullable enable
namespace LorbeRel.Application.ViewModels.Settings.Account
{
    public sealed class UserActionViewModel : Screen, IOnUserChange, IOnUserStatusChange
    {
        private const string PasswordChangeUserJourneyEventName = "ChangePasswordClicked";

        private readonly ILogger<UserActionViewModel> _logger;
        private readonly ICurrentUser _currentUser;
        private readonly ITrustPassUrlProvider _trustPassUrlProvider;
        private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;
        private readonly IBrowser _browser;
        /// <summary>
        /// Null until the first user or status change notification.
        /// </summary>
        private UserViewModel? _currentUserViewModel;

        public UserActionViewModel(
            ILogger<UserActionViewModel> logger,
            ICommandFactory commandFactory,
            ICurrentUser currentUser,
            ITrustPassUrlProvider trustPassUrlProvider,
            IOptionsMonitor<RemoteConfigDto> remoteConfig,
            IBrowser browser)
        {
            this._logger = logger;
            this._currentUser = currentUser;
            this._trustPassUrlProvider = trustPassUrlProvider;
            this._remoteConfig = remoteConfig;
            this._browser = browser;
            this.ChangePasswordCommand = commandFactory.Create(nameof(ChangePasswordCommand), ChangePassword);
        }

        public IAsyncRelayCommand ChangePasswordCommand { get; }

        public UserViewModel? CurrentUserViewModel
        {
            get => this._currentUserViewModel;
            // Public setter; it skips the notification when Equals reports the same value.
            set
            {
                if (Equals(_currentUserViewModel, value))
                {
                    return;
                }

                this._currentUserViewModel = value;
                NotifyOfPropertyChange(nameof(CurrentUserViewModel));
            }
        }

        /// <summary>
        /// Status changes reuse the user-change handling.
        /// </summary>
        public async Task OnUserStatusChanged(User user, CancellationToken token)
        {
            await OnUserChanged(user, token);
        }

        public Task OnUserChanged(User user, CancellationToken token)
        {
            // The user argument is unused. Logged-out users get a parameterless UserViewModel
            // rather than null, so after the first change the bindings always have an object.
            this.CurrentUserViewModel = _currentUser.IsLoggedIn() ? new UserViewModel(_currentUser) : new UserViewModel();
            return Task.CompletedTask;
        }

        private async Task ChangePassword(CancellationToken cancellationToken)
        {
            this._logger.LogUserJourneyEvent(PasswordChangeUserJourneyEventName);
            
            // The `{ } url` pattern matches any non-null value, including an empty string. A null
            // result skips the trust pass request and the browser.
            if (this._remoteConfig.CurrentValue.LorbeRelAccountSettings.GetCurrent() is { } url)
            {
                // The provider's result is turned into text with ToString before it is opened.
                var urlWithTrustPass = await this._trustPassUrlProvider.GetUrlWithTrustPass(url);
                await this._browser.Open(urlWithTrustPass.ToString());
            }
        }
    }
}
