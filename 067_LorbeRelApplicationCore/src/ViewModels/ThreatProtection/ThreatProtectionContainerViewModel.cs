/*
 * Main-screen tab that wraps the threat protection conductor and settings view, exposing tab
 * metadata such as weight, dock position, icon, tooltip and availability. The conductor is bound
 * to this tab's lifecycle. Activating the tab sets the conductor as the active breadcrumb, which
 * in turn activates it as the shown child. Navigation requests wait until SetReady has been
 * called, then hand the conductor to NavigationRequested subscribers. The icon switches between
 * two types as ThreatProtectionStateChangedMessage reports the feature on or off.
 */
using System;
using System.Windows.Controls;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces.ThreatProtection;
using Melranex.UI.Controls.Controls.Icons;
using Melranex.UI.Controls.Controls.Navigation;
using LorbeRel.Application.Core.Extensions;
using Melranex.UI.Controls.Controls;
using LorbeRel.Application.Core.ViewModels.ThreatProtection.BlockableCategoriesSettings;
using LorbeRel.Application.Core.ViewModels.Shell;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Resources;
using LorbeRel.Shared;

namespace LorbeRel.Application.Core.ViewModels.ThreatProtection
{
    public class ThreatProtectionContainerViewModel :
        Conductor<Screen>.Collection.OneActive,
        IMainScreenTab,
        IActivate,
        IDeactivate,
        IBreadcrumbHost,
        IHandle<ThreatProtectionStateChangedMessage>
    {
        private bool _available;
        private string _automationId;
        private readonly IThreatProtectionAvailabilityCheck _threatProtectionAvailabilityCheck;
        private IBreadcrumb _activeCrumb;

        public ThreatProtectionConductorViewModel Conductor { get; }
        public ThreatProtectionSettingsViewModel Settings { get; }

        /// <summary>
        /// Completed by SetReady. OnNavigationRequested awaits it, so requests made earlier are
        /// held until then. TaskCompletionSource.SetResult throws InvalidOperationException on a
        /// second SetReady call.
        /// </summary>
        private readonly TaskCompletionSource _breadcrumbsIsReady = new TaskCompletionSource();
        private IconTypes _iconType = IconTypes.DashboardIconTp;
        private State _state = State.Info;

        public ThreatProtectionContainerViewModel(
            IThreatProtectionAvailabilityCheck threatProtectionAvailabilityCheck,
            ThreatProtectionConductorViewModel conductor,
            ThreatProtectionSettingsViewModel settings)
        {
            Weight = 1;
            AutomationId = "ThreatProtectionMenuItem";
            _threatProtectionAvailabilityCheck = threatProtectionAvailabilityCheck;
            Conductor = conductor;
            Settings = settings;
            // Makes the conductor the settings view's parent breadcrumb, placing settings one
            // level below the main page.
            Settings.ParentCrumb = conductor;
            // Caliburn's ConductWith activates and deactivates the conductor together with this
            // tab.
            Conductor.ConductWith(this);
        }

        public int Weight { get; set; }

        public bool IsButton => false;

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

        public Dock Docking => Dock.Top;

        public IconTypes IconType
        {
            get => _iconType;
            set => Set(ref _iconType, value);
        }

        public State State
        {
            get => _state;
            set => Set(ref _state, value);
        }

        public string ToolTipText => TranslationKeys.ThreatProtectionPageTitle.GetValue();

        public void SetReady()
        {
            _breadcrumbsIsReady.SetResult();
        }
        
        public event EventHandler<IBreadcrumb>? NavigationRequested;
        
        public IBreadcrumb ActiveCrumb
        {
            get => _activeCrumb;
            set
            {
                Set(ref _activeCrumb, value);
                // The activation task is not awaited; a null crumb only updates the property.
                if (value != null) ActivateItem(value as Screen);
            }
        }
        
        private async Task ActivateItem(Screen screen)
        {
            await ActivateItemAsync(screen);
        }
        
        public async Task OnNavigationRequested()
        {
            await _breadcrumbsIsReady.Task;
            NavigationRequested?.Invoke(this, Conductor);
        }
        
        public async Task OnTabInitializingAsync()
        {
            var visible = await _threatProtectionAvailabilityCheck.IsMenuVisible();
            // Visibility comes from the availability check's menu answer, evaluated on each tab
            // initialization.
            Available = visible;
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);
            // Set after base activation, so the conductor becomes the current breadcrumb and shown
            // child each time the tab becomes active.
            ActiveCrumb = Conductor;
        }

        private void UpdateDisplayIcon(bool threatProtectionEnabled)
        {
            IconType = threatProtectionEnabled
                ? IconTypes.SettingsFeatureThreatProtection
                : IconTypes.DashboardIconTp;
        }

        public async Task HandleAsync(ThreatProtectionStateChangedMessage message, CancellationToken token)
        {
            // Any state other than On shows the dashboard icon.
            UpdateDisplayIcon(message.State == ThreatProtectionState.On);
            await Task.CompletedTask;
        }
    }
}
