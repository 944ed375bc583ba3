/*
 * Serves as the threat protection tab on the main screen. It holds the page conductor and the
 * settings view model, and it ties the conductor's lifecycle to this container. During tab
 * initialization it sets Available from a menu-visibility check. It swaps the tab icon key
 * whenever a threat protection state message arrives.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using Caliburn.Micro;
using LorbeRel.Application.Core.ViewModels.Settings.ThreatProtection.BlockableCategoriesSettings;
using LorbeRel.Application.Core.ViewModels.Shell;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Models.ThreatProtection;
using ThreatProtectionState = LorbeRel.Core.Models.ThreatProtection.ThreatProtectionState;

namespace LorbeRel.Application.Core.ViewModels.Settings.ThreatProtection
{
    public class
        ThreatProtectionContainerViewModel : Conductor<Screen>.Collection.OneActive,
            IMainScreenTab,
            IHandle<ThreatProtectionStateChangedMessage>
    {
        /// <summary>
        /// This holds the icon resource key behind DisplayIconData.
        /// </summary>
        private string _displayIconSource;
        private bool _available;
        private string _automationId;
        private readonly IThreatProtectionAvailabilityCheck _threatProtectionAvailabilityCheck;

        public ThreatProtectionConductorViewModel Conductor { get; }

        public ThreatProtectionSettingsViewModel Settings { get; }

        public ThreatProtectionContainerViewModel(
            IThreatProtectionAvailabilityCheck threatProtectionAvailabilityCheck,
            ThreatProtectionConductorViewModel conductor,
            ThreatProtectionSettingsViewModel settings)
        {
            // The icon starts in the disabled form until the first state-changed message arrives.
            Weight = 1;
            DisplayIconData = "ThreatProtectionIconDisabledVisual";
            AutomationId = "ThreatProtectionMenuItem";
            _threatProtectionAvailabilityCheck = threatProtectionAvailabilityCheck;
            Conductor = conductor;
            Settings = settings;

            // ConductWith activates and deactivates the conductor together with this container,
            // which is how the conductor's OnActivateAsync page selection gets triggered.
            conductor.ConductWith(this);
        }

        /// <summary>
        ///     Gets a weight.
        /// </summary>
        public int Weight { get; set; }

        /// <summary>
        ///     Gets a value indicating whether tab can be selected via clicking.
        /// </summary>
        public bool IsButton => false;

        /// <summary>
        ///     Gets or sets a display icon source.
        /// </summary>
        public string DisplayIconData
        {
            get => _displayIconSource;
            set => Set(ref _displayIconSource, value);
        }

        /// <summary>
        /// Stays false until OnTabInitializingAsync completes.
        /// </summary>
        public bool Available
        {
            get => _available;
            set => Set(ref _available, value);
        }

        public string AutomationId
        {
            get => _automationId;
            set => Set(ref _automationId, value);
        }

        /// <summary>
        ///     The display area in which the dockable content should be docked.
        /// </summary>
        public Dock Docking => Dock.Top;

        /// <summary>
        /// Navigation to this tab needs no extra work, so it returns a completed task.
        /// </summary>
        public Task OnNavigationRequested()
        {
            return Task.CompletedTask;
        }

        public async Task OnTabInitializingAsync()
        {
            // The local variable receives the result of IsMenuVisible, so Available is true
            // exactly when the menu check says the tab should be visible.
            var isDeprecated = await _threatProtectionAvailabilityCheck.IsMenuVisible();
            Available = isDeprecated;
        }

        private void UpdateDisplayIcon(bool threatProtectionEnabled)
        {
            // The two strings are visual resource keys, and they match the initial key set in the
            // constructor.
            DisplayIconData = threatProtectionEnabled
                ? "ThreatProtectionIconEnabledVisual"
                : "ThreatProtectionIconDisabledVisual";
        }

        public Task HandleAsync(ThreatProtectionStateChangedMessage message, CancellationToken token)
        {
            // Any state other than Enabled selects the disabled icon.
            UpdateDisplayIcon(message.State == ThreatProtectionState.Enabled);
            return Task.CompletedTask;
        }
    }
}
