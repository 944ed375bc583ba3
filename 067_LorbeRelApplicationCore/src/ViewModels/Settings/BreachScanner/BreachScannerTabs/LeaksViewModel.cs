/*
 * Drives the active-leaks tab of the breach scanner. After the base class processes new results,
 * it picks the info bar text from the reported breach flag and records the user's email and last
 * check time. It then shows or hides the list, counter and tab badge depending on whether any
 * breaches were passed in. It also implements the tab-with-badge interface, so the tab header can
 * show the breach count.
 */
using System.Collections.Generic;
using System.Linq;
using Melranex.UI.Controls;
using Melranex.UI.Controls.Controls;
using Melranex.UI.Controls.Controls.Icons;
using Melranex.UI.Controls.Controls.Tab;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.ViewModels.BreachScanner;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Resources;
using LorbeRel.Resources.Properties;

namespace LorbeRel.Application.Core.ViewModels.Settings.BreachScanner.BreachScannerTabs
{
    public class LeaksViewModel : BaseLeakViewModel, ITabItemWithNumberBadge
    {
        private readonly IMessagingBus _messagingBus;
        private string _infoBarTitle;
        private string _infoBarSubTitle;
        private string _userEmail;
        private string _userLastCheck;
        private int _badgeValue;
        private bool _hideBadge;
        private bool _hadBreach;

        public LeaksViewModel(IMessagingBus messagingBus)
        {
            _messagingBus = messagingBus;
        }

        [System.Obsolete("WVPN-3328 remove after new ui launched")]
        public override string DisplayName { get; set; } = Translations.BreachScannerActiveLeaksTabHeader;
        /// <summary>
        /// The getter always reads the translation and the setter discards the value, so assigning
        /// the property has no effect.
        /// </summary>
        public string Name { get => TranslationKeys.TheNameOfTabhomeview.GetValue(); set { } }
        public bool ShowIcon { get; set; }
        public IconTypes IconType { get; set; }

        public int BadgeValue
        {
            get => _badgeValue;
            set => Set(ref _badgeValue, value);
        }

        public bool HideBadge
        {
            get => _hideBadge;
            set => Set(ref _hideBadge, value);
        }

        public State BadgeState { get; set; }

        public string ToolTipText { get; set; }

        public string InfoBarTitle
        {
            get => _infoBarTitle;
            set => Set(ref _infoBarTitle, value);
        }

        public string InfoBarSubTitle
        {
            get => _infoBarSubTitle;
            set => Set(ref _infoBarSubTitle, value);
        }

        public string UserEmail
        {
            get => _userEmail;
            set => Set(ref _userEmail, value);
        }

        public string UserLastCheck
        {
            get => _userLastCheck;
            set => Set(ref _userLastCheck, value);
        }

        public bool HadBreach
        {
            get => _hadBreach;
            set => Set(ref _hadBreach, value);
        }

        public override void UpdateBreaches(IEnumerable<BreachScannerBreach> breaches, string email, string lastCheck, bool hadBreach)
        {
            base.UpdateBreaches(breaches, email, lastCheck, hadBreach);

            // The info bar follows the hadBreach argument, while the list and badge below follow
            // the breaches actually passed. With hadBreach true and no breaches, the leak title
            // shows but the badge is hidden.
            if (hadBreach)
            {
                InfoBarTitle = TranslationKeys.BreachScannerHaveDataLeakTitle.GetValue();
                InfoBarSubTitle = TranslationKeys.BreachScannerHaveDataLeakDescription.GetValue();
            }
            else
            {
                InfoBarTitle = TranslationKeys.BreachScannerNoDataLeakTitle.GetValue();
                InfoBarSubTitle = TranslationKeys.BreachScannerNoDataLeakDescription.GetValue();
            }

            HadBreach = hadBreach;
            UserEmail = email;
            UserLastCheck = lastCheck;

            // With three breaches, the list and counter show, the badge is visible, and the
            // counter text and badge value are both 3. With none, both are 0 and the badge is
            // hidden.
            var hasBreach = breaches.Any();
            ShowList = ShowCounter = hasBreach;
            HideBadge = !hasBreach;

            // Any above and both Count calls each enumerate breaches separately.
            CounterText = breaches.Count().ToString();
            BadgeValue = breaches.Count();
        }
    }
}
