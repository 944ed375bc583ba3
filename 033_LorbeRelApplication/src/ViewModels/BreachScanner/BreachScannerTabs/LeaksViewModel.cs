/*
 * Backs the breach scanner leaks tab. It holds the tab badge, icon, info bar and user fields as
 * properties that raise change notification. UpdateBreaches fills them from one scan result. The
 * constructor subscribes to language changes so the translated tab name is refreshed, and Dispose
 * removes that subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorbeRel.Application.Localization;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Core.Extensions;
using LorbeRel.Resources;
using Melranex.UI.Controls.Controls.Icons;
using Melranex.UI.Controls.Controls.Tab;

namespace LorbeRel.Application.ViewModels.BreachScanner.BreachScannerTabs
{
    public class LeaksViewModel : BaseLeakViewModel, ITabItemWithNumberBadge, IDisposable
    {
        /// <summary>
        /// Kept so Dispose can unsubscribe the handler registered in the constructor.
        /// </summary>
        private readonly ITranslationProvider _translationProvider;

        private bool showIcon;
        private IconTypes iconType;
        private int badgeValue;
        private bool hideBadge;
        private Melranex.UI.Controls.Controls.State badgeState;
        private bool badgeIsHidden;
        private string? toolTipText;
        private string infoBarTitle;
        private string infoBarSubTitle;
        private string? userEmail;
        private string? userLastCheck;
        private bool hadBreach;
        private Melranex.UI.Controls.Controls.State iconState;

        public LeaksViewModel(ITranslationProvider translationProvider)
        {
            _translationProvider = translationProvider;
            // While subscribed, the provider holds a reference to this instance's handler; only
            // Dispose releases it.
            _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);
        }

        public string Name
        {
            // Nothing is stored: each read translates the key again, so the name follows the
            // current language.
            get => TranslationKeys.BreachScannerTabTitle.GetValue();
            set
            {
                // The setter discards the value; it only raises change notification when the value
                // differs ordinally from the current translated text.
                if (string.Equals(Name, value, StringComparison.Ordinal))
                {
                    return;
                }

                NotifyOfPropertyChange();
            }
        }

        public bool ShowIcon
        {
            // Like the properties below, the setter returns early on an equal value, so assigning
            // the same value raises no change notification.
            get => showIcon;
            set
            {
                if (showIcon == value)
                {
                    return;
                }

                showIcon = value;
                NotifyOfPropertyChange();
            }
        }

        public IconTypes IconType
        {
            get => iconType;
            set
            {
                if (iconType == value)
                {
                    return;
                }

                iconType = value;
                NotifyOfPropertyChange();
            }
        }

        public int BadgeValue
        {
            get => badgeValue;
            set
            {
                if (badgeValue == value)
                {
                    return;
                }

                badgeValue = value;
                NotifyOfPropertyChange();
            }
        }

        public bool HideBadge
        {
            get => hideBadge;
            set
            {
                if (hideBadge == value)
                {
                    return;
                }

                hideBadge = value;
                NotifyOfPropertyChange();
            }
        }

        public Melranex.UI.Controls.Controls.State BadgeState
        {
            get => badgeState;
            set
            {
                if (badgeState == value)
                {
                    return;
                }

                badgeState = value;
                NotifyOfPropertyChange();
            }
        }

        public bool BadgeIsHidden
        {
            get => badgeIsHidden;
            set
            {
                if (badgeIsHidden == value)
                {
                    return;
                }

                badgeIsHidden = value;
                NotifyOfPropertyChange();
            }
        }

        public string? ToolTipText
        {
            get => toolTipText;
            set
            {
                // Ordinal comparison treats strings that differ only in case as different, and two
                // nulls as equal.
                if (string.Equals(toolTipText, value, StringComparison.Ordinal))
                {
                    return;
                }

                toolTipText = value;
                NotifyOfPropertyChange();
            }
        }

        public string InfoBarTitle
        {
            get => infoBarTitle;
            set
            {
                if (string.Equals(infoBarTitle, value, StringComparison.Ordinal))
                {
                    return;
                }

                infoBarTitle = value;
                NotifyOfPropertyChange();
            }
        }

        public string InfoBarSubTitle
        {
            get => infoBarSubTitle;
            set
            {
                if (string.Equals(infoBarSubTitle, value, StringComparison.Ordinal))
                {
                    return;
                }

                infoBarSubTitle = value;
                NotifyOfPropertyChange();
            }
        }

        public string? UserEmail
        {
            get => userEmail;
            set
            {
                if (string.Equals(userEmail, value, StringComparison.Ordinal))
                {
                    return;
                }

                userEmail = value;
                NotifyOfPropertyChange();
            }
        }

        public string? UserLastCheck
        {
            get => userLastCheck;
            set
            {
                if (string.Equals(userLastCheck, value, StringComparison.Ordinal))
                {
                    return;
                }

                userLastCheck = value;
                NotifyOfPropertyChange();
            }
        }

        public bool HadBreach
        {
            get => hadBreach;
            set
            {
                if (hadBreach == value)
                {
                    return;
                }

                hadBreach = value;
                NotifyOfPropertyChange();
            }
        }

        public Melranex.UI.Controls.Controls.State IconState
        {
            get => iconState;
            set
            {
                if (iconState == value)
                {
                    return;
                }

                iconState = value;
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// Base handling of the breaches runs first, then the tab state is derived. Example:
        /// hadBreach true with three breaches gives the alert title, an empty subtitle, the Alerted
        /// icon, a visible list and badge, and BadgeValue 3. The hadBreach flag and the list are
        /// independent: false with a non-empty list shows the empty-state text but still shows the
        /// list and badge.
        /// </summary>
        public override void UpdateBreaches(IEnumerable<BreachScannerBreach> breaches, string email, string lastCheck, bool hadBreach)
        {
            base.UpdateBreaches(breaches, email, lastCheck, hadBreach);

            if (hadBreach)
            {
                InfoBarTitle = TranslationKeys.BreachScannerNoticeTitle2.GetValue();
                // The subtitle is cleared so text from an earlier no-breach result does not stay
                // under the alert title.
                InfoBarSubTitle = string.Empty;
                IconState = Melranex.UI.Controls.Controls.State.Alerted;
            }
            else
            {
                InfoBarTitle = TranslationKeys.BreachScannerEmptyTitle2.GetValue();
                InfoBarSubTitle = TranslationKeys.BreachScannerEmptyText2.GetValue();
                IconState = Melranex.UI.Controls.Controls.State.Normal;
            }

            // The parameter shadows the field of the same name; assigning through the property is
            // what raises the notification.
            HadBreach = hadBreach;
            UserEmail = email;
            UserLastCheck = lastCheck;
            // Each of these three calls enumerates breaches again, so the sequence must yield the
            // same items on every pass.
            ShowList = Enumerable.Any(breaches);
            // HideBadge is always the inverse of ShowList; an empty list hides the badge and sets
            // BadgeValue to 0.
            HideBadge = !Enumerable.Any(breaches);
            BadgeValue = Enumerable.Count(breaches);
        }

        private void HandleLanguageChanged(object sender, EventArgs e)
        {
            // Only Name is re-raised because it alone translates on read. InfoBarTitle and
            // InfoBarSubTitle keep the language of the last UpdateBreaches call until it runs
            // again.
            NotifyOfPropertyChange(nameof(Name));
        }

        public void Dispose()
        {
            // Removal works because a new delegate for the same method on the same instance
            // compares equal to the registered one.
            _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
        }
    }
}
