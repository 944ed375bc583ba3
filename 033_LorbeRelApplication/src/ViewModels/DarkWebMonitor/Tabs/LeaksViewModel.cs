/*
 * Serves as the Leaks tab of the subscription view. It holds the active breaches passed in by the
 * parent conductor, flags for whether active and archived breaches exist, and a numbered badge
 * showing the active count. UpdateBreaches sets these in a fixed order so the badge matches the
 * new count. Each activation asks the IRalreRaManager whether RalreRa is installed, and the button
 * handler uses that cached answer both to open the URL and to choose the analytics label. Like the
 * Archive tab, it re-reads its localized name on language change until disposed.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Melranex.UI.Controls.Controls;
using Melranex.UI.Controls.Controls.Icons;
using Melranex.UI.Controls.Controls.Tab;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.DarkWebMonitor;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.DarkWebMonitor;
using LorbeRel.Core.Models.DarkWebMonitor;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Resources;
using LorbeRel.Shared;
using VpnEnums = LorbeRel.Core.Enums;

namespace LorbeRel.Application.ViewModels.DarkWebMonitor.Tabs
{
    public class LeaksViewModel : Screen, ITabItemWithNumberBadge, ITabItemWithBadge, IDisposable
    {
        private readonly ITranslationProvider _translationProvider;
        private readonly IRalreRaManager _ralreRaManager;
        private readonly IEventFacade _eventFacade;
        /// <summary>
        /// Cached at activation and not queried again at click time.
        /// </summary>
        private bool _isRalreRaInstalled;
        private string _tooltipText = string.Empty;
        /// <summary>
        /// This is separate from _hideBadge, and no method in this class changes it.
        /// </summary>
        private bool _badgeIsHidden;
        private bool _showIcon;
        private IconTypes _iconType;
        private DarkWebMonitorBreach[] _activeBreaches = [];
        private bool _hasActiveBreaches;
        private bool _hasArchivedBreaches;
        private int _badgeValue;
        /// <summary>
        /// UpdateBadge sets this from the breach count, but the parent tab view overwrites it on
        /// every tab change.
        /// </summary>
        private Melranex.UI.Controls.Controls.State _badgeState;
        private bool _hideBadge;

        public LeaksViewModel(
            ITranslationProvider translationProvider,
            IRalreRaManager ralreRaManager,
            IEventFacade eventFacade)
        {
            _ralreRaManager = ralreRaManager;
            _eventFacade = eventFacade;
            _translationProvider = translationProvider;
            _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);
        }

        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Checked again on every activation, so a change in whether RalreRa is installed is
            // picked up the next time this tab becomes active.
            IsRalreRaInstalled = _ralreRaManager.IsRalreRaInstalled();
            return base.OnActivateAsync(cancellationToken);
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

        public string ToolTipText
        {
            get => _tooltipText;
            set
            {
                if (string.Equals(_tooltipText, value, StringComparison.Ordinal))
                {
                    return;
                }

                _tooltipText = value;
                NotifyOfPropertyChange();
            }
        }

        public bool BadgeIsHidden
        {
            get => _badgeIsHidden;
            set
            {
                if (_badgeIsHidden == value)
                {
                    return;
                }

                _badgeIsHidden = value;
                NotifyOfPropertyChange();
            }
        }

        public bool ShowIcon
        {
            get => _showIcon;
            set
            {
                if (_showIcon == value)
                {
                    return;
                }

                _showIcon = value;
                NotifyOfPropertyChange();
            }
        }

        public IconTypes IconType
        {
            get => _iconType;
            set
            {
                if (_iconType == value)
                {
                    return;
                }

                _iconType = value;
                NotifyOfPropertyChange();
            }
        }

        public string Name
        {
            // Computed on every get. The setter stores nothing and only notifies when the text
            // differs.
            get => TranslationKeys.DarkWebMonitorLeaks.GetValue();
            set
            {
                if (string.Equals(Name, value, StringComparison.Ordinal))
                {
                    return;
                }

                NotifyOfPropertyChange();
            }
        }

        public DarkWebMonitorBreach[] ActiveBreaches
        {
            get => _activeBreaches;
            set
            {
                // Reference comparison on arrays: a fresh array with equal contents still raises a
                // notification.
                if (Equals(_activeBreaches, value))
                {
                    return;
                }

                _activeBreaches = value;
                NotifyOfPropertyChange();
            }
        }

        public bool HasActiveBreaches
        {
            get => _hasActiveBreaches;
            set
            {
                if (_hasActiveBreaches == value)
                {
                    return;
                }

                _hasActiveBreaches = value;
                NotifyOfPropertyChange();
            }
        }

        public bool HasArchivedBreaches
        {
            get => _hasArchivedBreaches;
            set
            {
                if (_hasArchivedBreaches == value)
                {
                    return;
                }

                _hasArchivedBreaches = value;
                NotifyOfPropertyChange();
            }
        }

        public int BadgeValue
        {
            get => _badgeValue;
            set
            {
                if (_badgeValue == value)
                {
                    return;
                }

                _badgeValue = value;
                NotifyOfPropertyChange();
            }
        }

        public Melranex.UI.Controls.Controls.State BadgeState
        {
            get => _badgeState;
            set
            {
                if (_badgeState == value)
                {
                    return;
                }

                _badgeState = value;
                NotifyOfPropertyChange();
            }
        }

        public bool HideBadge
        {
            get => _hideBadge;
            set
            {
                if (_hideBadge == value)
                {
                    return;
                }

                _hideBadge = value;
                NotifyOfPropertyChange();
            }
        }

        public static string AutomationId => "DarkWebMonitorLeaksTab";

        public void UpdateBreaches(DarkWebMonitorBreach[] activeBreaches, bool hasArchivedBreaches)
        {
            // Order matters here. HasActiveBreaches must be set before UpdateBadge, which reads
            // that flag rather than the count to decide visibility and colour.
            HasArchivedBreaches = hasArchivedBreaches;

            int activeBreachesCount = activeBreaches.Length;
            HasActiveBreaches = activeBreachesCount != 0;

            UpdateBadge(activeBreachesCount);

            // The list is assigned last, once the flags and badge already match it.
            ActiveBreaches = activeBreaches;
        }

        public async Task OnRalreRaButtonClicked()
        {
            // Opening the URL is awaited first, so if it throws, neither event below is published.
            await _ralreRaManager.OpenRalreRaUrl(IsRalreRaInstalled);

            _eventFacade.PublishAndForget(
                new AnalyticsEvent(
                    VpnEnums.UIAnalyticItemType.Button,
                    IsRalreRaInstalled ? "open_ralrera" : "try_ralrera",
                    "DWM_leaksScreen"),
                default);

            _eventFacade.PublishAndForget(
                new RalreRaUrlClicked(),
                default);
        }

        /// <summary>
        /// Example: 3 breaches give a visible Primary badge showing 3. 0 breaches hide the badge,
        /// set it to Default and store 0.
        /// </summary>
        private void UpdateBadge(int breachesCount)
        {
            HideBadge = !HasActiveBreaches;
            BadgeState = HasActiveBreaches ? Melranex.UI.Controls.Controls.State.Primary : Melranex.UI.Controls.Controls.State.Default;
            BadgeValue = breachesCount;
        }

        private void HandleLanguageChanged(object? sender, EventArgs e)
        {
            // Name has no backing field, so raising its notification makes bindings read the text
            // in the new language.
            NotifyOfPropertyChange(nameof(Name));
        }

        public void Dispose()
        {
            _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
        }
    }
}
