/*
 * Serves as the Archive tab of the subscription view. It holds the archived breaches handed to it
 * by the parent tab conductor, along with a flag for whether any exist. Each activation publishes
 * a screen analytics event. The localized tab name is read fresh on every get, and a
 * language-change callback registered in the constructor raises a notification for Name so the
 * header is read again. Dispose removes that callback.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Melranex.UI.Controls.Controls.Icons;
using Melranex.UI.Controls.Controls.Tab;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Models.DarkWebMonitor;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Resources;
using VpnEnums = LorbeRel.Core.Enums;

namespace LorbeRel.Application.ViewModels.DarkWebMonitor.Tabs
{
    public class ArchiveViewModel : Screen, ITabItem, IDisposable
    {
        private readonly ITranslationProvider _translationProvider;
        private readonly IEventFacade _eventFacade;
        private bool _showIcon;
        private IconTypes _iconType;
        private bool _hasArchivedBreaches;
        /// <summary>
        /// Starts as an empty array, so bindings see no breaches before the first update.
        /// </summary>
        private DarkWebMonitorBreach[] _archivedBreaches = [];

        public ArchiveViewModel(
            ITranslationProvider translationProvider,
            IEventFacade eventFacade)
        {
            _eventFacade = eventFacade;
            _translationProvider = translationProvider;
            _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);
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

        public DarkWebMonitorBreach[] ArchivedBreaches
        {
            get => _archivedBreaches;
            set
            {
                // Equals on arrays compares references. A new array with the same breaches still
                // notifies, while the same instance does not.
                if (Equals(_archivedBreaches, value))
                {
                    return;
                }

                _archivedBreaches = value;
                NotifyOfPropertyChange();
            }
        }

        public static string AutomationId => "DarkWebMonitorArchiveTab";

        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // This is sent on every activation, so switching back to this tab reports the screen
            // again.
            _eventFacade.PublishAndForget(
                new AnalyticsEvent(
                    VpnEnums.UIAnalyticItemType.Screen,
                    "DWM_archiveScreen",
                    string.Empty),
                cancellationToken);

            return base.OnActivateAsync(cancellationToken);
        }

        public void UpdateBreaches(DarkWebMonitorBreach[] archivedBreaches)
        {
            // Example: an array of two breaches sets the flag to true. An empty array sets it to
            // false and replaces the list.
            HasArchivedBreaches = archivedBreaches.Length != 0;
            ArchivedBreaches = archivedBreaches;
        }

        public string Name
        {
            get => TranslationKeys.DarkWebMonitorArchived.GetValue();
            // The setter keeps nothing, because the name always comes from the translation key.
            // Assigning only raises a notification when the text differs.
            set
            {
                if (string.Equals(Name, value, StringComparison.Ordinal))
                {
                    return;
                }

                NotifyOfPropertyChange();
            }
        }

        private void HandleLanguageChanged(object? sender, EventArgs e)
        {
            NotifyOfPropertyChange(nameof(Name));
        }

        public void Dispose()
        {
            // Removes the callback registered in the constructor, so language changes no longer
            // reach this screen.
            _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
        }
    }
}
