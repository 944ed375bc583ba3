/*
 * Shows the email subscriptions held in the dark web monitor manager's cache as a screen.
 * Activation starts the manager's cache sync without waiting for it. The breach-count and
 * cached-subscription change events then rebuild the sorted email list, the monitored-count text
 * and the account status block. Button handlers publish analytics and navigation messages through
 * the event facade. Removal first waits for a yes/cancel dialog. User-change events refresh the
 * installed flag, which picks both the URL call argument and the analytics label.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using MediatR;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.UIServices.DarkWebMonitor.Messages;
using LorbeRel.Application.ViewModels.DarkWebMonitor.Models;
using LorbeRel.Application.Extensions;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.DarkWebMonitor;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Messages.DarkWebMonitor;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.DarkWebMonitor;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Resources;
using LorbeRel.Shared;
using LorbeRel.Core.Extensions;

namespace LorbeRel.Application.ViewModels.DarkWebMonitor
{
    /// <summary>
    /// Only the breach-count and cached-subscription handlers rebuild the list; the user-change
    /// handler touches nothing but the installed flag.
    /// </summary>
    public class EnabledViewModel : Screen,
        IUiEventHandler<ActiveBreachCountChanged>,
        IUiEventHandler<DarkWebMonitorUserChanged>,
        IUiEventHandler<DarkWebMonitorCachedSubscriptionsChanged>
    {
        private readonly IDarkWebMonitorManager _darkWebMonitorManager;
        private readonly IEventFacade _eventFacade;
        private readonly IRalreRaManager _ralreRaManager;
        private readonly IMessageBoxesHandler _messageBoxesHandler;
        private BindableCollection<EmailListItem> _emails;
        private bool _showEmailsSpinner;
        private bool _showAccountStatusBlock;
        private bool _isRalreRaInstalled;
        private string _emailsMonitoredCountText;

        public EnabledViewModel(
            IDarkWebMonitorManager darkWebMonitorManager,
            IEventFacade eventFacade,
            IRalreRaManager ralreRaManager,
            IMessageBoxesHandler messageBoxesHandler)
        {
            _darkWebMonitorManager = darkWebMonitorManager;
            _eventFacade = eventFacade;
            _ralreRaManager = ralreRaManager;
            _messageBoxesHandler = messageBoxesHandler;
            _emails = new BindableCollection<EmailListItem>();
            // The spinner starts visible and stays so until the first change event runs UpdateUI
            // and clears it.
            _showEmailsSpinner = true;
            _emailsMonitoredCountText = string.Empty;
        }

        #region Properties

        public BindableCollection<EmailListItem> Emails
        {
            get => _emails;
            set
            {
                // BindableCollection does not override Equals, so this compares references and
                // assigning the same instance raises no notification.
                if (Equals(_emails, value))
                {
                    return;
                }

                _emails = value;
                NotifyOfPropertyChange();
            }
        }

        public bool ShowEmailsSpinner
        {
            get => _showEmailsSpinner;
            set
            {
                if (_showEmailsSpinner == value)
                {
                    return;
                }

                _showEmailsSpinner = value;
                NotifyOfPropertyChange();
            }
        }

        public bool ShowAccountStatusBlock
        {
            get => _showAccountStatusBlock;
            set
            {
                if (_showAccountStatusBlock == value)
                {
                    return;
                }

                _showAccountStatusBlock = value;
                NotifyOfPropertyChange();
            }
        }

        public bool IsRalreRaInstalled
        {
            get => _isRalreRaInstalled;
            set
            {
                if (_isRalreRaInstalled == value)
                {
                    return;
                }

                _isRalreRaInstalled = value;
                NotifyOfPropertyChange();
            }
        }

        public string EmailsMonitoredCountText
        {
            get => _emailsMonitoredCountText;
            set
            {
                // An ordinal comparison means a change in letter case alone still counts as new
                // text and notifies the view.
                if (string.Equals(_emailsMonitoredCountText, value, StringComparison.Ordinal))
                {
                    return;
                }

                _emailsMonitoredCountText = value;
                NotifyOfPropertyChange();
            }
        }
        #endregion

        #region Event Handlers

        protected override Task OnActivateAsync(System.Threading.CancellationToken cancellationToken)
        {
            // The sync is not awaited, so activation returns at once. The list appears only when a
            // later change event triggers UpdateUI.
            _darkWebMonitorManager.SyncLocalCacheWithApi().SafeIgnore();
            return base.OnActivateAsync(cancellationToken);
        }

        public async Task OnAddEmailClick()
        {
            _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Button, "add_email", "DWM_homeScreen", null));
            _eventFacade.PublishAndForget(new AddEmailClicked());
            await _eventFacade.PublishAsync(new ShowAddEmailPopup());
        }

        public async Task OnRalreRaButtonClicked()
        {
            _eventFacade.PublishAndForget(new RalreRaUrlClicked());
            // The installed flag is passed into the call and also read afterwards. An installed
            // app is logged as "open_ralrera", otherwise as "try_ralrera".
            await _ralreRaManager.OpenRalreRaUrl(IsRalreRaInstalled);
            _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Button, IsRalreRaInstalled ? "open_ralrera" : "try_ralrera", "DWM_homeScreen", null));
        }

        public Task Handle(DarkWebMonitorUserChanged message, System.Threading.CancellationToken cancellationToken)
        {
            // When the VPN subscription is not active the flag is left as it was, not reset to
            // false.
            if (message.IsVpnSubscriptionActive)
            {
                IsRalreRaInstalled = _ralreRaManager.IsRalreRaInstalled();
            }

            return Task.CompletedTask;
        }

        public async Task NavigateToBreachesTabs(EmailListItem email)
        {
            // A null item, a null address or an empty string all return before anything is
            // published.
            if (email?.EmailAddress is not { Length: > 0 })
            {
                return;
            }

            await _eventFacade.PublishAsync(new ShowDarkWebMonitorTabsScreen(email.EmailAddress));
            _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.View, "DWM_leaksScreen", "DWM_homeScreen", null));
            _eventFacade.PublishAndForget(new NavigateToLeaksTabsClicked());
        }

        public async Task VerifyEmail(EmailListItem email)
        {
            _eventFacade.PublishAndForget(new VerifyEmailClicked());
            // There is no null guard on email here. When no subscription matches the address, no
            // popup is shown.
            var subscription = await _darkWebMonitorManager.GetSubscriptionByEmail(email.EmailAddress);
            if (subscription != null)
            {
                await _eventFacade.PublishAsync(new ShowVerifyEmailPopup(subscription));
            }
        }

        public async Task RemoveEmail(EmailListItem emailListItem)
        {
            // Nothing is deleted unless the dialog returns true.
            if (!await RemoveEmailConfirmed())
            {
                return;
            }

            // The analytics and click events are published only after the delete has been awaited.
            // If the delete throws, they are not sent.
            await _darkWebMonitorManager.DeleteAdditionalSubscription(emailListItem.SubscriptionId, emailListItem.EmailAddress);
            _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Button, "remove_email", "DWM_homeScreen", null));
            _eventFacade.PublishAndForget(new RemoveEmailClicked());
        }

        public Task Handle(ActiveBreachCountChanged message, System.Threading.CancellationToken cancellationToken)
        {
            UpdateUI();
            return Task.CompletedTask;
        }

        public Task Handle(DarkWebMonitorCachedSubscriptionsChanged notification, System.Threading.CancellationToken cancellationToken)
        {
            UpdateUI();
            return Task.CompletedTask;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// The finally block hides the spinner even if one of the three updates throws. The steps
        /// that run after a throw are skipped.
        /// </summary>
        private void UpdateUI()
        {
            ShowEmailsSpinner = true;
            try
            {
                UpdateEmailsList();
                SyncEmailsMonitoredCount();
                SyncAccountStatusBlock();
            }
            finally
            {
                ShowEmailsSpinner = false;
            }
        }

        private void UpdateEmailsList()
        {
            // Lower sort keys come first. With active breaches the first key is 0, so breached
            // emails lead. Next come non-Verified before Verified, then statuses passing
            // IsOfUnverifiedAccount, then the email text. For example, a@x with 2 breaches scores
            // (0,…), which puts it before b@x with 0 breaches at (1,…). Among breach-free entries,
            // a pending b@x sorts before a Verified a@x.
            var emails = _darkWebMonitorManager
                .GetCachedSubscriptions()
                .OrderBy(s => s.GetActiveBreachesCount() <= 0 ? 1 : 0)
                .ThenBy(s => s.VerificationStatus == LorbeRel.Core.Models.DarkWebMonitor.DarkWebMonitorSubscriptionVerificationStatus.Verified ? 1 : 0)
                .ThenBy(s => !s.VerificationStatus.IsOfUnverifiedAccount() ? 1 : 0)
                .ThenBy(s => s.Email)
                .Select(s => new EmailListItem(s.Id, s.Email, s.VerificationStatus, s.GetActiveBreachesCount()))
                .ToArray();

            // The existing collection is updated in place. The Emails setter is never called here,
            // so the bound instance stays the same.
            Emails.Update(emails);
        }

        private void SyncAccountStatusBlock()
        {
            // The block is visible only when AnyActiveBreaches reports no breaches across the
            // cached subscriptions, which includes an empty cache.
            ShowAccountStatusBlock = !_darkWebMonitorManager.GetCachedSubscriptions().AnyActiveBreaches();
        }

        private async Task<bool> RemoveEmailConfirmed()
        {
            // A null dialog result collapses to false, so a dismissal without a choice is treated
            // like Cancel.
            return await _messageBoxesHandler.ShowYesCancelDialog(
                TranslationKeys.DwmRemoveEmailTitle.GetValue(),
                TranslationKeys.DwmRemoveEmailText.GetValue(),
                TranslationKeys.DwmYesRemovePrimaryButton.GetValue(),
                TranslationKeys.GeneralCancelButton.GetValue(),
                false,
                "") ?? false;
        }

        private void SyncEmailsMonitoredCount()
        {
            // The count comes from the same cache as the list, so the text matches what
            // UpdateEmailsList just built, unless the cache changed between the two reads.
            var count = _darkWebMonitorManager.GetCachedSubscriptions().GetMonitoredSubscriptionsCount();
            EmailsMonitoredCountText = TranslationKeys.DwmMonitoredCount.GetValue(count);
        }

        #endregion
    }
}
