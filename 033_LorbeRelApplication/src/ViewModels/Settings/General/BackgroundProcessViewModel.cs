/*
 * Backs the allow-background-processes toggle. Activation reads the stored setting, and a
 * CloseServiceFailureScreen event overwrites the displayed value. The command created in the
 * constructor logs the toggle, sends a toggle analytics event and passes the current value to the
 * background process manager. The property setter only stores and notifies, so a change reaches
 * the manager only when the command runs.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.FendaTo.BridaLia.Interfaces;
using LorbeRel.Application.Commands;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.Resiliency;
using ILogger = Microsoft.Extensions.Logging.ILogger;
using FendaTo.BridaLia.Interfaces;

namespace LorbeRel.Application.ViewModels.Settings.General;

public class BackgroundProcessViewModel : Screen, IUiEventHandler<CloseServiceFailureScreen>
{
    private readonly IBackgroundProcessManager _backgroundProcessManager;
    private readonly IAppSettingsManager _settings;
    private readonly IBridaLiaUiEvents _uiEvents;
    private readonly ILogger<BackgroundProcessViewModel> _logger;
    private bool _allowBackgroundProcesses;

    public BackgroundProcessViewModel(
        IAppSettingsManager settings,
        IBackgroundProcessManager backgroundProcessManager,
        ICommandFactory commandFactory,
        IBridaLiaUiEvents uiEvents,
        ILogger<BackgroundProcessViewModel> logger)
    {
        _backgroundProcessManager = backgroundProcessManager;
        _settings = settings;
        _uiEvents = uiEvents;
        _logger = logger;
        // The factory receives the command name and the async handler; in this class,
        // ChangeAllowBackgroundProcesses is the only place that calls the manager.
        ChangeAllowBackgroundProcessesCommand = commandFactory.Create(nameof(ChangeAllowBackgroundProcessesCommand), ChangeAllowBackgroundProcesses);
    }

    public bool AllowBackgroundProcesses
    {
        get => _allowBackgroundProcesses;
        set
        {
            if (_allowBackgroundProcesses == value)
            {
                return;
            }

            _allowBackgroundProcesses = value;
            NotifyOfPropertyChange();
        }
    }

    public IRelayCommand ChangeAllowBackgroundProcessesCommand { get; }

    public Task Handle(CloseServiceFailureScreen notification, CancellationToken cancellationToken)
    {
        // Assigning through the property notifies bindings, but it neither calls the manager nor
        // sends analytics.
        AllowBackgroundProcesses = notification.AllowBackgroundProcesses;
        return Task.CompletedTask;
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        AllowBackgroundProcesses = _settings.Get().AllowBackgroundProcesses;
        return base.OnActivateAsync(cancellationToken);
    }

    private async Task ChangeAllowBackgroundProcesses(CancellationToken ct)
    {
        // All three steps read the same AllowBackgroundProcesses value, so the log, the "on"/"off"
        // analytics value and the manager agree; only the manager call receives the cancellation
        // token.
        _logger.LogUserJourneyEvent(AllowBackgroundProcesses ? "AllowBackgroundProcessesToggledOn" : "AllowBackgroundProcessesToggledOff" );
        _uiEvents.ItemClicked("general_settings",
            "allow_background_processes",
            global::FendaTo.Core.Enums.UIItemType.Toggle,
            AllowBackgroundProcesses ? "on" : "off");
        await _backgroundProcessManager.OnAllowBackgroundProcessesChanged(AllowBackgroundProcesses, ct);
    }
}
