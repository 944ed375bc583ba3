/*
 * Presents the settings area as a main-screen tab that conducts breadcrumb pages, with one active
 * at a time, and turns navigation requests into NavigationRequested events for the breadcrumb
 * host. The constructor joins the injected breadcrumb pages and the overview page into one
 * sequence, and GoToSettingsPage searches it by SettingsPageAttribute. OnNavigationRequested and
 * GoToSettingsPage both wait on a completion source until SetReady is called, so no event is
 * raised before the host has signalled readiness. Setting ActiveCrumb, typically from the host,
 * then activates the chosen page in the conductor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using Caliburn.Micro;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Localization;
using LorbeRel.Application.Core.ViewModels.Shell;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;
using LorbeRel.Shared;
using Melranex.UI.Controls.Controls.Icons;
using Melranex.UI.Controls.Controls.Navigation;

namespace LorbeRel.Application.Core.ViewModels.Settings
{
    public class SettingsBreadcrumbsViewModel : SettingsNavigator, IMainScreenTab, IBreadcrumbHost
    {
        private readonly SettingsOverviewViewModel _settingsOverviewViewModel;
        /// <summary>
        /// Completed by SetReady, and the navigation methods await it, so requests made earlier
        /// wait for it instead of being dropped. Calling SetReady a second time throws, because
        /// SetResult can complete the task only once.
        /// </summary>
        private readonly TaskCompletionSource _breadcrumbsIsReady = new TaskCompletionSource();
        /// <summary>
        /// A lazy LINQ sequence of the injected pages with the overview appended last. It is
        /// re-enumerated on each search, and Cast throws at that point if any injected page is not
        /// a Screen.
        /// </summary>
        private readonly IEnumerable<Screen> _settings;
        private IBreadcrumb? _activeCrumb;
        private string? _titleBarText;
        private Melranex.UI.Controls.Controls.State _state;
        public int Weight { get; set; }

        public bool IsButton => false;
        public bool Available { get; set; } = true;
        public string AutomationId { get; set; }
        public Task OnTabInitializingAsync()
        {
            return Task.CompletedTask;
        }

        public Dock Docking { get; } = Dock.Bottom;

        private IconTypes _iconType = IconTypes.Settings;
        public IconTypes IconType
        {
            get => _iconType;
            set => Set(ref _iconType, value);
        }

        public Melranex.UI.Controls.Controls.State State
        {
            get => _state;
            set => Set(ref _state, value);
        }

        public string ToolTipText => TranslationKeys.MainMenu_SettingsTooltip.GetValue();

        public string TitleBarText
        {
            get => _titleBarText;
            set => Set(ref _titleBarText, value);
        }

        public IBreadcrumb? ActiveCrumb
        {
            get => _activeCrumb;
            set
            {
                // Set stores the crumb and notifies first. A non-null crumb is then activated
                // without awaiting, so the setter returns before activation completes.
                Set(ref _activeCrumb, value);

                if (value != null)
                {
                    ActivateItem(value as ISettingsBreadcrumb);
                }
            }
        }

        public event EventHandler<IBreadcrumb> NavigationRequested;

        public SettingsBreadcrumbsViewModel(
            SettingsOverviewViewModel settingsOverviewViewModel,
            ITranslationProvider translationProvider,
            IEnumerable<ISettingsBreadcrumb> tabs)
        {
            _settingsOverviewViewModel = settingsOverviewViewModel;
            _settings = tabs.Cast<Screen>()
                .Append(settingsOverviewViewModel);

            AutomationId = "SettingsMenuItem";

            // The callback re-translates the title on every language change. The extra
            // notification makes bindings re-read even when Set saw equal text and raised nothing.
            translationProvider.ExecuteOnLanguageChanged(() =>
            {
                TitleBarText = TranslationKeys.MainMenu_SettingsTooltip.GetValue();
                NotifyOfPropertyChange(nameof(TitleBarText));
            });
        }

        private async Task ActivateItem(ISettingsBreadcrumb? screen)
        {
            await ActivateItemAsync(screen);
        }

        public void SetReady()
        {
            _breadcrumbsIsReady.SetResult();
        }

        public async Task OnNavigationRequested()
        {
            await _breadcrumbsIsReady.Task;
            // Always targets the overview page, which is the root of the breadcrumb trail.
            NavigationRequested?.Invoke(this, _settingsOverviewViewModel);
        }

        protected override async Task GoToSettingsPage(SettingType targetSetting, CancellationToken cancellationToken = default)
        {
            await _breadcrumbsIsReady.Task;

            // Takes the first object whose SettingsPage attribute matches the requested setting.
            // If there is no match, or the match is not an IBreadcrumb, no event is raised. For
            // example, SettingType.Overview finds SettingsOverviewViewModel.
            if (_settings.GetObjectsContainingAttributeValue<SettingsPageAttribute, Screen>(a => a.Setting == targetSetting).FirstOrDefault() is IBreadcrumb crumb)
            {
                NavigationRequested?.Invoke(this, crumb);
            }
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // Refreshed before base activation, so the title follows the current language each
            // time this screen opens.
            TitleBarText = TranslationKeys.MainMenu_SettingsTooltip.GetValue();
            await base.OnActivateAsync(cancellationToken);
        }
    }
}
