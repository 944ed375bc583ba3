/*
 * Drives the refer-a-friend settings page. Activation shows the last cached link at once, fetches
 * a fresh referral URL and, on failure, publishes a troubleshooter event. SetReferralInfo then
 * sets either the error message or the link, the cache and the availability flag. Language changes
 * re-notify the title and refetch the URL, and a user change does the same for a logged-in user.
 * CopyLink puts the link on the clipboard, and Share builds a share URL for the chosen platform
 * and opens it in the browser.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Localization;
using LorbeRel.Application.Core.ViewModels.Settings.ReferAFriend.Models;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Referrals;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.SocialMedia;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.Authentication.Contracts;
using LorbeRel.Core.Models.Notifications.ReferAFriend;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.SocialMedia;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using LorbeRel.Shared;
using Melranex.UI.Controls.Controls.Navigation;
using ILog = LorbeRel.Logging.Abstractions.ILog;
using Keys = LorbeRel.Resources.TranslationKeys;

namespace LorbeRel.Application.Core.ViewModels.Settings.ReferAFriend
{
    [SettingsPage(SettingType.Support)]
    public class ReferAFriendViewModel : ThemeAwareScreen, IOnUserChange, ISettingsBreadcrumb, IAnalyticsReportable
    {
        private readonly IEventFacade _eventFacade;
        private readonly IReferralInfoProvider _referralInfoProvider;
        private readonly ISocialMediaLinkProvider _socialMediaLinkProvider;
        private readonly IRemoteConfigSettingsManager _settingsManager;
        private readonly ITranslationProvider _translationProvider;
        private readonly IBrowser _browser;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();
        private string _referralLink;
        /// <summary>
        /// Holds the last successfully fetched link so that a later activation can show it before
        /// its own request completes.
        /// </summary>
        private string _referralLinkCache;
        private bool _refferAFriendLinkAvailable;
        private ReferAFriendErrorMessage _troubleshooterErrorMessage;

        public ReferAFriendViewModel(
            IReferralInfoProvider referralInfoProvider,
            IRemoteConfigSettingsManager settingsManager,
            ISocialMediaLinkProvider socialMediaLinkProvider,
            IBrowser browser,
            ITranslationProvider translationProvider,
            IEventFacade eventFacade)
        {
            _translationProvider = translationProvider;
            _eventFacade = eventFacade;
            _referralInfoProvider = referralInfoProvider;
            _browser = browser;
            _settingsManager = settingsManager;
            _socialMediaLinkProvider = socialMediaLinkProvider;
            _browser = browser;

            // The refetch is started without being awaited, so a language change does not wait for
            // the network call.
            _translationProvider.ExecuteOnLanguageChanged(() =>
            {
                NotifyOfPropertyChange(nameof(Title));
                UpdateReferralInfo().SafeIgnore();
            });
        }

        public IBreadcrumb ParentCrumb { get; set; }

        public string Title
        {
            // The value is read from translations on every get and the setter discards input, so
            // the title always follows the current language.
            get => Keys.ReferAFriend.GetValue();
            set { }
        }

        public string ReferralLink
        {
            get => _referralLink;
            set
            {
                // Unlike Set, this raises a notification on every assignment, including one with
                // an unchanged value.
                _referralLink = value;
                NotifyOfPropertyChange(nameof(ReferralLink));
            }
        }

        public bool RefferAFriendLinkAvailable
        {
            get => _refferAFriendLinkAvailable;
            set => Set(ref _refferAFriendLinkAvailable, value);
        }

        public ReferAFriendErrorMessage TroubleshooterErrorMessage
        {
            get => _troubleshooterErrorMessage;
            set => Set(ref _troubleshooterErrorMessage, value);
        }

        public string AnalyticsItemName => "refer_a_friend_settings_tab";

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // The link fetch is awaited before base activation, so activation is not done until
            // the referral request returns.
            await InitRefferAFriendLink();
            await base.OnActivateAsync(cancellationToken);
        }

        public async Task OnUserChanged(User user, CancellationToken token)
        {
            if (user.IsLoggedIn())
            {
                await UpdateReferralInfo();
            }
        }

        public async Task CopyLink()
        {
            try
            {
                // Only a non-blank link is copied and reported; otherwise the method does nothing.
                if (!ReferralLink.IsNullOrWhiteSpace())
                {
                    // The clipboard can throw when another process holds it; the catch logs the
                    // error and swallows it, and no share event is then sent.
                    System.Windows.Clipboard.SetDataObject(ReferralLink);
                    // A copy is reported as a share with SocialMedia.Other.
                    _eventFacade.Publish(new ReferAFriendShareClicked(SocialMedia.Other)).SafeIgnore();
                }
            }
            catch (Exception e)
            {
                _log.Error("Failed to copy to clipboard", e);
            }

            // This only gives the async method an await; it adds no work.
            await Task.CompletedTask;
        }

        public async Task OpenFrequentlyAskedQuestions()
        {
            await _browser.Open(await _settingsManager.GetReferAFriendFaqUrl());
        }

        public async Task OpenTermsOfService()
        {
            await _browser.Open(await _settingsManager.GetReferAFriendTermsOfServiceUrl());
        }

        public async Task Share(SocialMedia socialMedia)
        {
            // Any SocialMedia value without a case leaves this empty, so nothing is published or
            // opened.
            var url = string.Empty;
            switch (socialMedia)
            {
                case SocialMedia.Facebook:
                    // The Facebook, Messenger and LinkedIn cases need ReferralLink to be an
                    // absolute URI, because new Uri throws otherwise.
                    url = _socialMediaLinkProvider.GetFacebookShareUri(
                            new Uri(ReferralLink),
                            Consts.FacebookAppId,
                            new Uri(await _settingsManager.GetSocialMediaRedirectUrl()));
                    break;
                case SocialMedia.Messenger:
                    url = _socialMediaLinkProvider.GetMessengerShareUri(
                            new Uri(ReferralLink),
                            Consts.FacebookAppId,
                            new Uri(await _settingsManager.GetSocialMediaRedirectUrl()));
                    break;
                case SocialMedia.Twitter:
                    // The link is inserted into the translated share message with string.Format.
                    url = _socialMediaLinkProvider.GetTwitterShareUri(string.Format(Keys.Referral_ShareSocialMediaMessage.GetValue(), ReferralLink));
                    break;
                case SocialMedia.WhatsApp:
                    url = _socialMediaLinkProvider.GetWhatsAppWebShareUri(string.Format(Keys.Referral_ShareSocialMediaMessage.GetValue(), ReferralLink));
                    break;
                case SocialMedia.Email:
                    // The recipient is passed as null, and the link is given to the translated
                    // email body.
                    url = _socialMediaLinkProvider.GetEmailShareUri(null, Keys.Email_Referral_SubjectLine.GetValue(), Keys.Email_Referral_TextBody.GetValue(ReferralLink));
                    break;
                case SocialMedia.Gmail:
                    url = _socialMediaLinkProvider.GetGmailShareUri(null, Keys.Email_Referral_SubjectLine.GetValue(), Keys.Email_Referral_TextBody.GetValue(ReferralLink), null);
                    break;
                case SocialMedia.LinkedIn:
                    url = _socialMediaLinkProvider.GetLinkedInShareUri(new Uri(ReferralLink));
                    break;
            }

            // The share event is published only when a URL was built, and then that URL is opened.
            if (!url.IsNullOrWhiteSpace())
            {
                _eventFacade.Publish(new ReferAFriendShareClicked(socialMedia)).SafeIgnore();
                await _browser.OpenTrustedUrl(url);
            }
        }

        /// <summary>
        /// Used for language and user changes; unlike InitRefferAFriendLink, it publishes no
        /// troubleshooter event on failure.
        /// </summary>
        private async Task UpdateReferralInfo()
        {
            SetReferralInfo(await _referralInfoProvider.GetReferAFriendUrl());
        }

        private async Task InitRefferAFriendLink()
        {
            // The cached link is shown before the request, so the page is not blank while the
            // fetch runs.
            ReferralLink = _referralLinkCache;

            var urlResult = await _referralInfoProvider.GetReferAFriendUrl();

            // On failure the troubleshooter event is sent; either way the result then sets the error
            // message and availability flag.
            if (!urlResult.Success)
            {
                _eventFacade
                    .Publish(new ReferAFriendTroubleshooterShown(urlResult.Error))
                    .SafeIgnore();
            }

            SetReferralInfo(urlResult);
        }

        /// <summary>
        /// On failure, ReferralLink and the cache keep their old values and only the error message
        /// and flag change. For example, a success with link X stores X, and a later failure still
        /// shows X while the flag becomes false.
        /// </summary>
        private void SetReferralInfo(LorbeRel.Core.Models.Functional.Result<ReferAFriendUrl> referAFriendUrlResult)
        {
            if (!referAFriendUrlResult.Success)
            {
                TroubleshooterErrorMessage = ReferAFriendErrorMessageMapper.GetErrorMessage(referAFriendUrlResult.ErrorCode);
                RefferAFriendLinkAvailable = false;
                return;
            }

            // The cache is assigned first and the property second. A success whose Value is null
            // sets both to null but still marks the link available.
            ReferralLink = _referralLinkCache = referAFriendUrlResult.Value?.Url;
            RefferAFriendLinkAvailable = true;
        }
    }
}
