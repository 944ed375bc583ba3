/*
 * Footer button in the main screen that opens the report-a-problem dialog. As an IMainScreenTab it
 * docks at the bottom and acts as a button. Activating it only publishes an analytics event, and
 * deactivating it does nothing. A navigation request logs a user journey event, publishes
 * navigation and window-shown analytics, and starts showing the bug report dialog without waiting
 * for it. During tab initialization the button's availability is set from a feature flag.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Melranex.UI.Controls.Controls;
using Melranex.UI.Controls.Controls.Icons;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog.Common;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog.Extensions;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;
using LorbeRel.Shared;
using LorbeRel.Application.Core.ViewModels.Shell;

namespace LorbeRel.Application.ViewModels.BugReport.MenuBar;

public class BugReportMainScreenButton : IMainScreenTab
{
    private readonly IEventFacade _eventFacade;
    private readonly ICommonDialogProvider _commonDialogProvider;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
    private readonly ILogger<BugReportMainScreenButton> _logger;
    public BugReportMainScreenButton(
        IEventFacade eventFacade,
        ICommonDialogProvider commonDialogProvider,
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig,
        ILogger<BugReportMainScreenButton> logger)
    {
        _eventFacade = eventFacade;
        _commonDialogProvider = commonDialogProvider;
        _featureConfig = featureConfig;
        _logger = logger;
    }

    public event Caliburn.Micro.AsyncEventHandler<Caliburn.Micro.DeactivationEventArgs>? Deactivated;

    public event Caliburn.Micro.AsyncEventHandler<Caliburn.Micro.ActivationEventArgs>? Activated;

    public event System.EventHandler<Caliburn.Micro.DeactivationEventArgs>? AttemptingDeactivation;

    public Dock Docking => Dock.Bottom;

    public bool IsActive { get; }

    public IconTypes IconType { get; set; } = IconTypes.FeedbackOne;

    public int Weight { get; set; } = 9;

    public bool IsButton => true;

    public bool IsFooter => true;

    public State State { get; set; }

    /// <summary>
    /// Looked up on every read instead of being stored.
    /// </summary>
    public string ToolTipText => TranslationKeys.SettingsSectionHelpCoreReportProblem1.GetEnumValue();

    public bool Available { get; set; } = true;

    public string AutomationId { get; set; } = "FeedbackMenuItem";

    /// <summary>
    /// The await on a completed task only gives the async method something to await; the analytics
    /// event is published without waiting.
    /// </summary>
    public async Task ActivateAsync(CancellationToken cancellationToken = default)
    {
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.TabButtonClicked, "report_a_problem"), cancellationToken);
        await Task.CompletedTask;
    }

    public Task DeactivateAsync(bool close, CancellationToken cancellationToken = default) => Task.CompletedTask;

    /// <summary>
    /// Returns as soon as the dialog has been requested, because the dialog task is discarded
    /// rather than awaited.
    /// </summary>
    public Task OnNavigationRequested()
    {
        _logger.LogUserJourneyEvent("ContactUsTabClicked");
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Navigation, "report_a_problem", "sidepanel"));
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.WindowShown, "report_a_problem"));
        _ = _commonDialogProvider.ShowBugReport().SafeIgnore();
        return Task.CompletedTask;
    }

    public Task OnTabInitializingAsync()
    {
        // Availability is the inverse of ProblemWindowEnabled: true makes the button unavailable.
        // The value is read only here, so it reflects the flag at initialization time.
        Available = !_featureConfig.CurrentValue.ProblemWindowEnabled;
        return Task.CompletedTask;
    }
}
