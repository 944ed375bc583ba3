/*
 * Backs the report-a-problem form. It holds the chosen issue type, the description, the
 * topic-specific questions and the screenshot attachments, and it recomputes IsValid when the
 * issue type, the description, a question answer or the screenshot list changes. On activation it
 * fills the issue-type list and the localized question texts, then subscribes both refreshers to
 * language changes; deactivation clears the form and removes those subscriptions. Send snapshots
 * the form into BugReportArgs and hands it to the bug report manager. IsSending stays set until an
 * OpenFeedbackSent or BugReportSendingFailed event ends it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog.Common;
using LorbeRel.Application.Localization.Controls;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.ViewModels.BugReport.Attachments;
using LorbeRel.Application.ViewModels.BugReport.BugDetails;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.BugReport;
using LorbeRel.Core.Messages.Feedback;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.FeedbackForm;
using LorbeRel.Core.Models.HelpDesk;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Resources;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.BugReport;

public class BugReportFormViewModel : BaseBugReportViewModel,
    IUiEventHandler<OpenFeedbackSent>,
    IUiEventHandler<BugReportSendingFailed>,
    IEventHandler<ScreenshotListChanged>,
    IDisposable
{
    private readonly IEventFacade _eventFacade;
    private readonly IBugReportManager _bugReportManager;
    private readonly ITranslationProvider _translationProvider;
    private readonly ILogger<BugReportFormViewModel> _log;
    private readonly string _ispKey = "BugReportISPTextbox";
    private readonly string _locationKey = "BugReportCountryTextbox";
    private readonly string _browserKey = "BugReportBrowserTextbox";
    /// <summary>
    /// Cache of the three question objects, keyed by the fields above. UpdateQuestions rebuilds it
    /// on every language change, and SetTopicSpecificQuestions fills it if it is still empty.
    /// </summary>
    private readonly Dictionary<string, TopicSpecificQuestion> _questions = [];

    public BugReportFormViewModel(
        IEventFacade eventFacade,
        ScreenshotAttachmentViewModel screenShotAttachmentViewModel,
        IBugReportManager bugReportManager,
        ITranslationProvider translationProvider,
        ILogger<BugReportFormViewModel> log)
        : base(eventFacade)
    {
        _eventFacade = eventFacade;
        _bugReportManager = bugReportManager;
        _translationProvider = translationProvider;
        _log = log;

        ScreenshotAttachmentViewModel = screenShotAttachmentViewModel;
        // Caliburn.Micro's ConductWith ties the child screen's activation and deactivation to this
        // screen's lifecycle.
        ScreenshotAttachmentViewModel.ConductWith(this);
    }

    public ObservableCollection<BugReportIssueTypeListEntry> IssueTypes { get; } = new ObservableCollection<BugReportIssueTypeListEntry>();

    public ScreenshotAttachmentViewModel ScreenshotAttachmentViewModel { get; }

    /// <summary>
    /// The change handler runs before the notification, so the questions, the suggestion and
    /// IsValid are already updated when bindings react to the new selection.
    /// </summary>
    public BugReportIssueTypeListEntry? CurrentIssueType
    {
        get => _currentIssueType;
        set
        {
            if (Equals(_currentIssueType, value))
            {
                return;
            }

            _currentIssueType = value;
            OnCurrentIssueTypeChanged();
            NotifyOfPropertyChange(nameof(CurrentIssueType));
        }
    }

    public BugReportIssueTypes? PreselectedType
    {
        get => _preselectedType;
        set
        {
            // Compares the old value with the new one and stores the new value in the same
            // expression. For example, null followed by Streaming evaluates the left side as null,
            // stores Streaming, finds them unequal and notifies. An equal value is still stored,
            // but no notification is raised.
            if (_preselectedType == (_preselectedType = value))
            {
                return;
            }

            NotifyOfPropertyChange(nameof(PreselectedType));
        }
    }

    public ObservableCollection<TopicSpecificQuestion> CurrentQuestions { get; } = new ObservableCollection<TopicSpecificQuestion>();

    public string IssueDescription
    {
        get => _issueDescription;
        set
        {
            if (string.Equals(_issueDescription, value, StringComparison.Ordinal))
            {
                return;
            }

            _issueDescription = value;
            OnIssueDescriptionChanged();
            NotifyOfPropertyChange(nameof(IssueDescription));
        }
    }

    public string CurrentSuggestion
    {
        get => _currentSuggestion;
        set
        {
            if (string.Equals(_currentSuggestion, value, StringComparison.Ordinal))
            {
                return;
            }

            _currentSuggestion = value;
            NotifyOfPropertyChange(nameof(CurrentSuggestion));
        }
    }

    public bool IsSending
    {
        get => _isSending;
        set
        {
            if (_isSending == value)
            {
                return;
            }

            _isSending = value;
            OnIsSendingChanged();
            NotifyOfPropertyChange(nameof(IsSending));
        }
    }

    public bool IncludeInstalledApps
    {
        get => _includeInstalledApps;
        set
        {
            if (_includeInstalledApps == value)
            {
                return;
            }

            _includeInstalledApps = value;
            OnIncludeInstalledAppsChanged();
            NotifyOfPropertyChange(nameof(IncludeInstalledApps));
        }
    }

    /// <summary>
    /// IsSending is not reset here; it is cleared only by the two Handle methods below, through
    /// OnSendingDone.
    /// </summary>
    public async Task Send(bool shouldCollectDiagnostics)
    {
        _eventFacade.PublishAndForget(new FeedbackFormSendClicked());
        IsSending = true;
        await _bugReportManager.SendReport(GetBugReportArgs(shouldCollectDiagnostics));
    }

    public async Task OpenSupportPage()
    {
        _eventFacade.PublishAndForget(new HelpCenterHyperlinkClicked());
        await _eventFacade.PublishAsync(new AnalyticsEvent(UIAnalyticItemType.Link, "help_center", "report_a_problem_form"));
        // The page-opening task is started without being awaited, so the method returns once the
        // analytics events are published.
        _ = _bugReportManager.OpenSupportPage().SafeIgnore();
    }

    public Task OpenPrivacyPolicy()
    {
        _ = _bugReportManager.OpenPrivacyPolicy().SafeIgnore();
        return Task.CompletedTask;
    }

    public async Task OpenScreenshotTutorial()
    {
        _eventFacade.PublishAndForget(new ScreenshotTutorialHyperlinkClicked());
        await _eventFacade.PublishAsync(new AnalyticsEvent(UIAnalyticItemType.Link, "help_center", "report_a_problem_form"));
        _ = _bugReportManager.OpenScreenshotTutorial().SafeIgnore();
    }

    /// <summary>
    /// Answers live inside the TopicSpecificQuestion items, which this class does not observe, so
    /// the view calls this after an answer is edited.
    /// </summary>
    public void OnAnswerChanged() => IsValid = ValidateInputs();

    public Task Handle(OpenFeedbackSent notification, CancellationToken cancellationToken)
    {
        OnSendingDone();
        return Task.CompletedTask;
    }

    /// <summary>
    /// A failed send ends the sending state the same way a successful one does.
    /// </summary>
    public Task Handle(BugReportSendingFailed notification, CancellationToken cancellationToken)
    {
        OnSendingDone();
        return Task.CompletedTask;
    }

    /// <summary>
    /// A screenshot list change can flip validity through the size check, so IsValid is recomputed;
    /// Task.FromResult just wraps the assignment in a completed task.
    /// </summary>
    public Task Handle(ScreenshotListChanged notification, CancellationToken cancellationToken)
        => Task.FromResult(IsValid = ValidateInputs());

    /// <summary>
    /// Only removes the language-change subscriptions. Because it is called on every deactivation,
    /// a later activation can subscribe again without registering the handlers twice.
    /// </summary>
    public void Dispose()
    {
        _translationProvider.StopExecutingOnLanguageChanged(UpdateDropDownValues);
        _translationProvider.StopExecutingOnLanguageChanged(UpdateLanguage);
    }

    /// <summary>
    /// Both refreshers run once right away, so the list and the texts match the current language
    /// before any language change occurs. The drop-down runs first so that the restored selection
    /// already exists when UpdateLanguage rebuilds CurrentQuestions.
    /// </summary>
    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        UpdateDropDownValues(this, EventArgs.Empty);
        UpdateLanguage(this, EventArgs.Empty);
        _translationProvider.ExecuteOnLanguageChanged(UpdateDropDownValues);
        _translationProvider.ExecuteOnLanguageChanged(UpdateLanguage);
        base.OnActivateAsync(cancellationToken);
        return Task.CompletedTask;
    }

    protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        ClearForm();
        Dispose();
        base.OnDeactivateAsync(close, cancellationToken);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Creates new question instances each time. CurrentQuestions keeps holding the old instances
    /// until UpdateCurrentQuestions replaces them, which is why UpdateLanguage calls it afterwards.
    /// </summary>
    internal void UpdateQuestions()
    {
        _questions[_ispKey] = new TopicSpecificQuestion(TranslationKeys.BugReportISPName.GetEnumValue(), TranslationKeys.BugReportISPExample.GetEnumValue(), _ispKey);
        _questions[_locationKey] = new TopicSpecificQuestion(TranslationKeys.BugReportCountryName.GetEnumValue(), TranslationKeys.BugReportCountryExample.GetEnumValue(), _locationKey);
        _questions[_browserKey] = new TopicSpecificQuestion(TranslationKeys.BugReportBrowserName.GetEnumValue(), string.Empty, _browserKey);
    }

    private void UpdateLanguage(object sender, EventArgs e)
    {
        UpdateQuestions();
        UpdateSuggestion();
        UpdateCurrentQuestions();
    }

    /// <summary>
    /// The selection is remembered by its enum value, falling back to PreselectedType, because the
    /// entries are rebuilt. For example, with PreselectedType Streaming and nothing selected, the
    /// new Streaming entry becomes selected and its question and suggestion appear.
    /// </summary>
    private void UpdateDropDownValues(object o, EventArgs e)
    {
        var lastIssueType = CurrentIssueType?.IssueType ?? PreselectedType;
        var list = Enum.GetValues(typeof(BugReportIssueTypes))
            .Cast<BugReportIssueTypes>()
            .Select(l => new BugReportIssueTypeListEntry(_translationProvider, l))
            .ToList();
        IssueTypes.Update(list);
        CurrentIssueType = lastIssueType is not null
            ? IssueTypes.FirstOrDefault(l => l.IssueType.Equals(lastIssueType))
            : null;
    }

    /// <summary>
    /// Trims the description and turns each screenshot into an image attachment. The questions are
    /// copied into a new collection, so clearing CurrentQuestions afterwards does not empty the
    /// report's questions.
    /// </summary>
    private BugReportArgs GetBugReportArgs(bool shouldCollectDiagnostics)
    {
        var args = new BugReportArgs
        {
            SendDiagnosticsLogs = shouldCollectDiagnostics,
            IssueType = CurrentIssueType?.IssueType,
            IssueDescription = IssueDescription.Trim(),
            IncludeInstalledApps = IncludeInstalledApps
        };

        ScreenshotAttachmentViewModel.Screenshots.ForEach(s =>
            args.Attachments.Add(new(s.Name, s.Path, AttachmentTypes.Image)));

        args.Questions = [.. CurrentQuestions];

        return args;
    }

    /// <summary>
    /// Setting CurrentIssueType to null returns early in UpdateCurrentQuestions, so the questions
    /// must be cleared explicitly here; the suggestion is already emptied by the change handler.
    /// </summary>
    private void ClearForm()
    {
        PreselectedType = null;
        CurrentIssueType = null;
        CurrentSuggestion = string.Empty;
        CurrentQuestions.Clear();
    }

    /// <summary>
    /// All four checks must pass, evaluated in order with short-circuiting. An empty screenshot
    /// list or an empty question list passes, because All on an empty sequence is true.
    /// </summary>
    internal bool ValidateInputs() => CurrentIssueType is not null
                            && IsScreenshotsValid()
                            && !IssueDescription.IsNullOrWhiteSpace()
                            && AreAllQuestionsAnswered();

    private bool IsScreenshotsValid()
        => ScreenshotAttachmentViewModel.Screenshots.All(x => x.IsCorrectSize);

    private bool AreAllQuestionsAnswered()
        => CurrentQuestions.All(question => !string.IsNullOrWhiteSpace(question.Answer));

    /// <summary>
    /// With no issue type selected, the current questions are left as they are; otherwise they are
    /// replaced with the set for the selected topic.
    /// </summary>
    private void UpdateCurrentQuestions()
    {
        if (CurrentIssueType is null)
        {
            return;
        }

        var selectedIssue = CurrentIssueType.IssueType;
        CurrentQuestions.Clear();
        SetTopicSpecificQuestions(selectedIssue)
            .ForEach(CurrentQuestions.Add);
    }

    /// <summary>
    /// The screenshot view model is reset directly because the IsSending setter only forwards a
    /// change, and IsSending may already be false.
    /// </summary>
    private void OnSendingDone()
    {
        IsSending = false;
        IsValid = true;
        ScreenshotAttachmentViewModel.IsSending = false;
    }

    /// <summary>
    /// The four connection topics get the ISP and location questions, ThreatProtection gets the
    /// browser question, Streaming gets the location question, and every other type gets none.
    /// Instances come from the shared cache, so the location question object is the same one for
    /// connection topics and for Streaming.
    /// </summary>
    private TopicSpecificQuestion[] SetTopicSpecificQuestions(BugReportIssueTypes? selectedIssue)
    {
        if (_questions.Count == 0)
        {
            UpdateQuestions();
        }

        return selectedIssue switch
        {
            BugReportIssueTypes.UnableToConnect or BugReportIssueTypes.UnstableConnection or BugReportIssueTypes.SlowConnection or BugReportIssueTypes.NoInternetConnection => [_questions[_ispKey], _questions[_locationKey]],
            BugReportIssueTypes.ThreatProtection => [_questions[_browserKey]],
            BugReportIssueTypes.Streaming => [_questions[_locationKey]],
            _ => []
        };
    }

    /// <summary>
    /// Logs the value the toggle now has.
    /// </summary>
    private void HandleInstalledAppsUjEvents()
        => _log.LogUserJourneyEvent(IncludeInstalledApps ? "IncludeInstalledAppsToggledOn" : "IncludeInstalledAppsToggledOff");

    /// <summary>
    /// Validation runs last so that it sees the newly set questions. For example, picking
    /// UnableToConnect adds two unanswered questions and makes the form invalid.
    /// </summary>
    private void OnCurrentIssueTypeChanged()
    {
        FireUserJourneyEvent();
        UpdateCurrentQuestions();
        UpdateSuggestion();
        IsValid = ValidateInputs();
    }

    private void OnIssueDescriptionChanged() => IsValid = ValidateInputs();

    private void OnIncludeInstalledAppsChanged() => HandleInstalledAppsUjEvents();

    private void OnIsSendingChanged() => ScreenshotAttachmentViewModel.IsSending = IsSending;

    /// <summary>
    /// Only ThreatProtection and Streaming have a suggestion; every other type, including no
    /// selection, clears it.
    /// </summary>
    private void UpdateSuggestion()
    {
        CurrentSuggestion = CurrentIssueType?.IssueType switch
        {
            BugReportIssueTypes.ThreatProtection => TranslationKeys.BugReportThreatProtectionSuggestion.GetEnumValue(),
            BugReportIssueTypes.Streaming => TranslationKeys.BugReportStreamingSuggestion.GetEnumValue(),
            _ => string.Empty
        };
    }

    /// <summary>
    /// An issue type without a mapping is logged as an empty event name.
    /// </summary>
    private void FireUserJourneyEvent()
    {
        if (CurrentIssueType is null)
        {
            return;
        }

        var ujEvent = CurrentIssueType?.IssueType switch
        {
            BugReportIssueTypes.UnableToConnect => "UnableToConnectTopicSelected",
            BugReportIssueTypes.UnstableConnection => "UnstableConnectionTopicSelected",
            BugReportIssueTypes.SlowConnection => "SlowTopicSelected",
            BugReportIssueTypes.NoInternetConnection => "NoNetTopicSelected",
            BugReportIssueTypes.UnableToLogIn => "UnableToLoginTopicSelected",
            BugReportIssueTypes.ThreatProtection => "ThreatProtectionTopicSelected",
            BugReportIssueTypes.Streaming => "StreamingTopicSelected",
            BugReportIssueTypes.Other => "OtherTopicSelected",
            _ => string.Empty,
        };

        _log.LogUserJourneyEvent(ujEvent);
    }

    private BugReportIssueTypeListEntry? _currentIssueType;
    /// <summary>
    /// The string fields start empty so that Trim and the whitespace check work before the user
    /// types anything.
    /// </summary>
    private string _issueDescription = string.Empty;
    private string _currentSuggestion = string.Empty;
    private BugReportIssueTypes? _preselectedType;
    private bool _isSending;
    private bool _includeInstalledApps;
}
