/*
 * Conducts the settings screens as a main-screen tab, keeping one breadcrumb active at a time.
 * Navigation can start from a tab click, an OpenSettings message or an OpenGeneralSettings
 * message. Each path waits on a readiness gate that SetReady completes, clears the history, and
 * raises NavigationRequested with the target crumb. Setting ActiveCrumb raises PropertyChanged,
 * and the class's own handler turns that into ActivateItemAsync. On deactivation the view returns
 * to the overview and the gate is replaced, so SetReady must be called again before later
 * navigation can go ahead.
 */
using System;
using Caliburn.Micro;
using LorbeRel.Application.Localization.Interfaces;
using Melranex.UI.Controls.Controls;
using Melranex.UI.Controls.Controls.Icons;
using Melranex.UI.Controls.Controls.Navigation;
using Melranex.UI.Controls.History;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.MainScreenTabsAndButtons;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Settings;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using LorbeRel.Resources;
using LorbeRel.Shared;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Extensions;
using LorbeRel.Application.Core.ViewModels.Shell;

namespace LorbeRel.Application.ViewModels.Settings;

public class SettingsBreadcrumbsViewModel : Conductor<ISettingsBreadcrumb>.Collection.OneActive,
                                            IMainScreenTab,
                                            IBreadcrumbHost,
                                            IDisposable,
                                            IUiEventHandler<OpenSettings>,
                                            IUiEventHandler<UpdateInfoBarVisibilityChanged>,
                                            IUiEventHandler<OpenGeneralSettings>
{
    private readonly IEventFacade _eventFacade;
    private readonly IEnumerable<Screen> _settings;
    private readonly SettingsOverviewViewModel _settingsOverviewViewModel;
    private readonly ITranslationProvider _translationProvider;
    /// <summary>
    /// Every handler that navigates awaits this task. Because deactivation swaps in a new instance,
    /// each activation cycle waits for its own SetReady call.
    /// </summary>
    private ExtendedTaskCompletionSource _breadcrumbsIsReady = new ExtendedTaskCompletionSource();
    private IBreadcrumb? _activeCrumb;
    private string _automationId = "SettingsMenuItem";
    private bool _available = true;
    private IHistoryManager? _historyManager;
    private IconTypes _iconType = IconTypes.Settings;
    private State _state;
    private string? _titleBarText;
    private int _weight = 7;

    public SettingsBreadcrumbsViewModel(SettingsOverviewViewModel settingsOverviewViewModel,
        ITranslationProvider translationProvider,
        IHistoryManager historyManager,
        IEnumerable<ISettingsBreadcrumb> tabs,
        IEventFacade eventFacade)
    {
        HistoryManager = historyManager;
        _settingsOverviewViewModel = settingsOverviewViewModel;
        _translationProvider = translationProvider;
        // Cast and Append are deferred, so the cast to Screen runs each time OpenSettings searches
        // this sequence. A tab that is not a Screen throws at that point, not here. The overview
        // is appended so it can be matched too.
        _settings = tabs.Cast<Screen>().Append(settingsOverviewViewModel);
        _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);
        // Caliburn.Micro's ConductWith ties the overview's activation, deactivation and closing to
        // this conductor's lifecycle.
        _settingsOverviewViewModel.ConductWith(this);
        _eventFacade = eventFacade;
        // Subscribing to its own PropertyChanged is how a change to ActiveCrumb becomes activation
        // of that crumb.
        PropertyChanged += OnPropertyChanged;
    }

    /// <summary>
    /// Assigning a value Equal to the current one raises nothing, so the crumb is not activated a
    /// second time.
    /// </summary>
    public required IBreadcrumb ActiveCrumb
    {
        get => _activeCrumb;
        set
        {
            if (Equals(_activeCrumb, value))
            {
                return;
            }

            _activeCrumb = value;
            NotifyOfPropertyChange(nameof(ActiveCrumb));
        }
    }

    public string AutomationId
    {
        get => _automationId;
        set
        {
            if (string.Equals(_automationId, value, StringComparison.Ordinal))
            {
                return;
            }

            _automationId = value;
            NotifyOfPropertyChange(nameof(AutomationId));
        }
    }

    public bool Available
    {
        get => _available;
        set
        {
            if (_available == value)
            {
                return;
            }

            _available = value;
            NotifyOfPropertyChange(nameof(Available));
        }
    }

    public Dock Docking => Dock.Bottom;

    public IHistoryManager? HistoryManager
    {
        get => _historyManager;
        set
        {
            if (Equals(_historyManager, value))
            {
                return;
            }

            _historyManager = value;
            NotifyOfPropertyChange(nameof(HistoryManager));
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
            NotifyOfPropertyChange(nameof(IconType));
        }
    }

    public bool IsButton => false;

    public State State
    {
        get => _state;
        set
        {
            if (_state == value)
            {
                return;
            }

            _state = value;
            NotifyOfPropertyChange(nameof(State));
        }
    }

    public string? TitleBarText
    {
        get => _titleBarText;
        set
        {
            if (string.Equals(_titleBarText, value, StringComparison.Ordinal))
            {
                return;
            }

            _titleBarText = value;
            NotifyOfPropertyChange(nameof(TitleBarText));
        }
    }

    /// <summary>
    /// This value is read fresh each time, but no change notification is raised for it when the
    /// language changes.
    /// </summary>
    public string ToolTipText => TranslationKeys.SettingsTooltipText.GetValue();

    public int Weight
    {
        get => _weight;
        set
        {
            if (_weight == value)
            {
                return;
            }

            _weight = value;
            NotifyOfPropertyChange(nameof(Weight));
        }
    }

    public event EventHandler<IBreadcrumb>? NavigationRequested;

    public void Dispose()
    {
        _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
    }

    /// <summary>
    /// The history is cleared so back navigation does not return to earlier pages. The first screen
    /// whose SettingsScreen attribute matches is chosen. For example, RequestedSetting OtherApps
    /// selects OtherAppsSettingsViewModel. If no screen matches, or the match is not an
    /// IBreadcrumb, no navigation is raised.
    /// </summary>
    async public Task Handle(OpenSettings message, CancellationToken cancellationToken)
    {
        await _breadcrumbsIsReady.Task;

        HistoryManager?.Clear();

        if (_settings.GetObjectsContainingAttributeValue<SettingsScreenAttribute, Screen>(a => a.Setting == message.RequestedSetting)
                .FirstOrDefault() is IBreadcrumb breadcrumb)
        {
            NavigationRequested?.Invoke(this, breadcrumb);
        }
    }

    async public Task Handle(OpenGeneralSettings notification, CancellationToken ct)
    {
        await _breadcrumbsIsReady.Task;

        HistoryManager?.Clear();

        // Navigation happens only when the overview's SettingsViewModel implements IBreadcrumb.
        // Otherwise the message only clears history.
        if (_settingsOverviewViewModel.SettingsViewModel is IBreadcrumb breadcrumb)
        {
            NavigationRequested?.Invoke(this, breadcrumb);
        }
    }

    public Task Handle(UpdateInfoBarVisibilityChanged notification, CancellationToken cancellationToken)
    {
        // The icon follows the update flag, while State is set to Active either way.
        IconType = notification.IsUpdateInfoAvailable
            ? IconTypes.HamburgerUpdateAvailable
            : IconTypes.Settings;

        State = State.Active;
        return Task.CompletedTask;
    }

    public async Task OnNavigationRequested()
    {
        // Both events are published before the gate is awaited, so the click is reported even when
        // readiness is delayed. SafeIgnore discards the publish tasks.
        _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Activate, "settings_window", "")).SafeIgnore();
        _eventFacade.Publish(new SettingsTabClicked()).SafeIgnore();

        await _breadcrumbsIsReady.Task;

        HistoryManager?.Clear();
        // A tab click always lands on the overview, whatever crumb was active before.
        NavigationRequested?.Invoke(this, _settingsOverviewViewModel);
    }

    public Task OnTabInitializingAsync()
    {
        return Task.CompletedTask;
    }

    public void SetReady()
    {
        // Completes the gate, releasing every navigation that is waiting on it.
        _breadcrumbsIsReady.TrySetResult();
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.ViewScreen, "settings_window", ""), cancellationToken).SafeIgnore();
        // Setting the title on activation shows the current language even if no language change
        // has happened since the last activation.
        TitleBarText = TranslationKeys.SettingsTooltipText.GetValue();
        await base.OnActivateAsync(cancellationToken);
    }

    protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        // This waits on the current gate, so deactivation does not finish until SetReady has been
        // called. The reset to the overview runs before base deactivation, and the gate is
        // replaced only after both steps.
        await ResetBreadcrumbs();
        await base.OnDeactivateAsync(close, cancellationToken);
        _breadcrumbsIsReady = new ExtendedTaskCompletionSource();
    }

    private async Task ActivateBreadcrumb(ISettingsBreadcrumb? breadcrumb)
    {
        // ActiveCrumb is passed with "as", so a crumb that is not an ISettingsBreadcrumb arrives
        // as null and is skipped here.
        if (breadcrumb is not null)
        {
            await ActivateItemAsync(breadcrumb, default);
        }
    }

    private void HandleLanguageChanged(object? sender, EventArgs e)
    {
        TitleBarText = TranslationKeys.SettingsTooltipText.GetValue();
        // The setter already notifies when the text changes. This call also fires when the
        // translated text is the same, so bindings re-read either way.
        NotifyOfPropertyChange(nameof(TitleBarText));
    }

    private async Task ResetBreadcrumbs()
    {
        await _breadcrumbsIsReady.Task;

        NavigationRequested?.Invoke(this, _settingsOverviewViewModel);
    }

    private void OnPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(ActiveCrumb))
        {
            // Activation is fire-and-forget because a PropertyChanged handler cannot be awaited,
            // and SafeIgnore discards the task.
            ActivateBreadcrumb(ActiveCrumb as ISettingsBreadcrumb).SafeIgnore();
        }
    }
}
