/*
 * Drives the bug report form: it collects an issue type, a problem text, optional reproduction
 * steps and country, screenshots and an installed-apps choice, then hands them to the bug report
 * manager. Property changes flow through its own PropertyChanged handler, which re-validates and
 * publishes user-journey events, while the base class turns IsValid changes into IsValidChanged
 * messages. The screenshot child screen reports list changes through a ScreenshotListChanged
 * event, which triggers validation again. Sending sets IsSending on both screens, and the sent or
 * failed messages reset them. Activation registers language-change callbacks and deactivation
 * removes them through Dispose.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using MediatR;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.SystemHelpers;
using LorbeRel.Application.ViewModels.Settings.Models;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.BugReport;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.Feedback;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.FeedbackForm;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.HelpDesk;
using LorbeRel.Resources;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.UserFeedback.Form.Modal;

public class BugReportViewModel :
    BaseFeedbackScreen,
    IUiEventHandler<OpenFeedbackSent>,
    IUiEventHandler<BugReportSendingFailed>,
    IEventHandler<ScreenshotListChanged>,
    IDisposable
{
    private readonly IEventFacade _eventFacade;
    private readonly IBugReportManager _bugReportManager;
    private readonly ITranslationProvider _translationProvider;
    private string _errorProblemInputValue;
    private string _howToReproduceInputValue;
    private string _countryInputValue;
    private string _supportDisclaimer;
    private string _supportDisclaimerAfterHyperlinkPart;
    private bool _isSending;
    private string _problemInputValue;
    private bool _includeInstalledApps = true;
    /// <summary>
    /// Nullable because no issue type is chosen when the form opens; validation fails until one is
    /// picked.
    /// </summary>
    private BugReportIssueTypeListEntry? _issueType;
    public ObservableCollection<BugReportIssueTypeListEntry> IssueTypes { get; } = new();

    public BugReportViewModel(
        IEventFacade eventFacade,
        ScreenshotAttachmentViewModel screenShotControl,
        IBugReportManager bugReportManager,
        ITranslationProvider translationProvider) : base(eventFacade)
    {
        _eventFacade = eventFacade;
        _bugReportManager = bugReportManager;
        _translationProvider = translationProvider;
        // Constructed as not sending; the flag is set by Send and cleared by SendingDone.
        IsSending = false;
        ScreenShotControl = screenShotControl;
        // The screenshot screen is conducted by this screen, so it is activated and deactivated
        // together with this form.
        ScreenShotControl.ConductWith(this);
        // Adds a second handler on top of the base one: the base handles IsValid, and this one
        // handles the input fields.
        PropertyChanged += OnPropertyChanged;
    }

    public ScreenshotAttachmentViewModel ScreenShotControl { get; }

    public string ErrorProblemInputValue
    {
        get => _errorProblemInputValue;
        set
        {
            if (string.Equals(_errorProblemInputValue, value, StringComparison.Ordinal))
            {
                return;
            }

            _errorProblemInputValue = value;
            NotifyOfPropertyChange();
        }
    }

    public string HowToReproduceInputValue
    {
        get => _howToReproduceInputValue;
        set
        {
            if (string.Equals(_howToReproduceInputValue, value, StringComparison.Ordinal))
            {
                return;
            }

            _howToReproduceInputValue = value;
            NotifyOfPropertyChange();
        }
    }

    public string CountryInputValue
    {
        get => _countryInputValue;
        set
        {
            if (string.Equals(_countryInputValue, value, StringComparison.Ordinal))
            {
                return;
            }

            _countryInputValue = value;
            NotifyOfPropertyChange();
        }
    }

    public string SupportDisclaimer
    {
        get => _supportDisclaimer;
        set
        {
            if (string.Equals(_supportDisclaimer, value, StringComparison.Ordinal))
            {
                return;
            }

            _supportDisclaimer = value;
            NotifyOfPropertyChange();
        }
    }

    public string SupportDisclaimerAfterHyperlinkPart
    {
        get => _supportDisclaimerAfterHyperlinkPart;
        set
        {
            if (string.Equals(_supportDisclaimerAfterHyperlinkPart, value, StringComparison.Ordinal))
            {
                return;
            }

            _supportDisclaimerAfterHyperlinkPart = value;
            NotifyOfPropertyChange();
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
            NotifyOfPropertyChange();
        }
    }

    public string ProblemInputValue
    {
        get => _problemInputValue;
        set
        {
            if (string.Equals(_problemInputValue, value, StringComparison.Ordinal))
            {
                return;
            }

            _problemInputValue = value;
            NotifyOfPropertyChange();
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
            NotifyOfPropertyChange();
        }
    }

    public BugReportIssueTypeListEntry? IssueType
    {
        get => _issueType;
        set
        {
            if (Equals(_issueType, value))
            {
                return;
            }

            _issueType = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// NoInlining keeps this method from being inlined into its callers;
    /// HandleInstalledAppsUJEvents passes this method's name to UserInteractionChecker.IsUiClick.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void IncludeInstalledAppsByDefault()
    {
        IncludeInstalledApps = true;
    }

    private void FireUserJourneyEvent()
    {
        // Only the Connecting, Miscellaneous and Payment topics publish an event; other values and
        // a null selection publish nothing.
        switch (IssueType?.IssueType)
        {
            case BugReportIssueTypes.Connecting:
                _eventFacade.Publish<FeedbackFormConnectingTopicSelected>().SafeIgnore();
                break;
            case BugReportIssueTypes.Miscellaneous:
                _eventFacade.Publish<FeedbackFormGeneralTopicSelected>().SafeIgnore();
                break;
            case BugReportIssueTypes.Payment:
                _eventFacade.Publish<FeedbackFormPaymentTopicSelected>().SafeIgnore();
                break;
        }
    }

    /// <summary>
    /// Both screens are marked as sending before the report goes out; they are only reset when an
    /// OpenFeedbackSent or BugReportSendingFailed message reaches the handlers below.
    /// </summary>
    public async Task Send()
    {
        _eventFacade.Publish<FeedbackFormSendClicked>().SafeIgnore();
        IsSending = true;
        ScreenShotControl.IsSending = true;

        await _bugReportManager.SendReport(GetBugReportArgs());
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // The lists are filled once straight away, because the callbacks registered next run only
        // on later language changes.
        UpdateDropDownValues(this, EventArgs.Empty);
        UpdateLanguage(this, EventArgs.Empty);
        _translationProvider.ExecuteOnLanguageChanged(UpdateDropDownValues);
        _translationProvider.ExecuteOnLanguageChanged(UpdateLanguage);
        base.OnActivateAsync(cancellationToken);
        return Task.CompletedTask;
    }

    protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        // Removes the language callbacks, so a later activation can register them again without
        // duplicates.
        Dispose();
        base.OnDeactivateAsync(close, cancellationToken);
        return Task.CompletedTask;
    }

    private void UpdateLanguage(object? sender, EventArgs e)
    {
        SupportDisclaimer = TranslationKeys.Settings_SupportTabDisclaimer_Label.GetValue();
        SupportDisclaimerAfterHyperlinkPart = TranslationKeys.Settings_SupportTabAfterHyperlinkDisclaimer_Label.GetValue();
    }

    private void UpdateDropDownValues(object? o, EventArgs e)
    {
        // The current selection is saved by its enum value, because the list is rebuilt from newly
        // translated entry objects.
        var lastIssueType = IssueType?.IssueType;
        IssueTypes.Update(Enum.GetValues(typeof(BugReportIssueTypes))
            .Cast<BugReportIssueTypes>()
            .Select(l => new BugReportIssueTypeListEntry(_translationProvider, l)).ToList());
        if (lastIssueType.HasValue)
        {
            // If the new entry does not compare equal to the old one, the setter raises an
            // IssueType change, which runs validation again and republishes the topic event.
            IssueType = IssueTypes.FirstOrDefault(l => l.IssueType.Equals(lastIssueType));
        }
    }

    /// <summary>
    /// Expects IssueType and ProblemInputValue to be set, which are the conditions ValidateInputs
    /// checks. With problem "No connection", steps left null and country "LT", the description is
    /// three lines, and the middle one ends with an empty value after its label.
    /// </summary>
    private BugReportArgs GetBugReportArgs()
    {
        var args = new BugReportArgs
        {
            IssueType = IssueType.IssueType,
            IssueDescription = string.Join(Environment.NewLine,
                $"What exactly went wrong?: {ProblemInputValue.Trim()}",
                $"What steps did you take before it went wrong?: {HowToReproduceInputValue?.Trim() ?? string.Empty}",
                $"Country: {CountryInputValue?.Trim() ?? string.Empty}"),
            SendDiagnosticsLogs = true,
            IncludeInstalledApps = IncludeInstalledApps
        };
        // Each screenshot becomes one attachment with its name and path, whether or not it passed
        // the size check.
        ScreenShotControl.Screenshots.ForEach(s =>
        {
            args.Attachments.Add(new LorbeRel.Core.Models.HelpDesk.Attachment(s.Name, s.Path, AttachmentTypes.Relationship));
        });

        return args;
    }

    private bool ValidateInputs()
    {
        // Example: a chosen issue type and a problem text of only spaces gives false; a valid text
        // with one screenshot over the size limit also gives false.
        return IssueType != null && IsScreenshotsValid() && !ProblemInputValue.IsNullOrWhiteSpace();
    }

    private bool IsScreenshotsValid()
    {
        return ScreenShotControl.Screenshots.All(x => x.IsCorrectSize);
    }

    private void SendingDone()
    {
        IsSending = false;
        // Valid is set back to true after a send, so the form can be sent again.
        IsValid = true;
        ScreenShotControl.IsSending = false;
    }

    public Task Handle(OpenFeedbackSent notification, CancellationToken cancellationToken)
    {
        SendingDone();
        return Task.CompletedTask;
    }
    
    public Task Handle(BugReportSendingFailed notification, CancellationToken cancellationToken)
    {
        SendingDone();
        return Task.CompletedTask;
    }
    
    /// <summary>
    /// Published by the screenshot screen after each add or remove, so the size rule is checked
    /// against the new list.
    /// </summary>
    public Task Handle(ScreenshotListChanged notification, CancellationToken cancellationToken)
    {
        IsValid = ValidateInputs();
        return Task.CompletedTask;
    }

#pragma warning disable VSTHRD100 // Avoid async void methods
    public async Task Cancel()
    {
        await _eventFacade.PublishOnUIThreadAsync(new CloseFeedbackModal());
    }

    public async Task OpenSupportPage()
    {
        await _eventFacade.Publish(new AnalyticsEvent(
            global::LorbeRel.Core.Enums.UIAnalyticItemType.TextButton,
            "help_center",
            "report_a_problem_form"));

        // The analytics event is awaited first, and then the support page is opened without
        // waiting for it.
        _bugReportManager.OpenSupportPage().SafeIgnore();
    }
#pragma warning restore VSTHRD100
    
    private void HandleInstalledAppsUJEvents()
    {
        // Toggle events are published only when IsUiClick returns true for
        // IncludeInstalledAppsByDefault's name; otherwise a change of IncludeInstalledApps
        // publishes nothing.
        if (!UserInteractionChecker.IsUiClick(nameof(IncludeInstalledAppsByDefault)))
        {
            return;
        }
        
        if (IncludeInstalledApps)
        {
            _eventFacade.Publish<IncludeInstalledAppsToggledOn>().SafeIgnore();
        }
        else
        {
            _eventFacade.Publish<IncludeInstalledAppsToggledOff>().SafeIgnore();
        }
    } 
    
    public void Dispose()
    {
        _translationProvider.StopExecutingOnLanguageChanged(UpdateDropDownValues);
        _translationProvider.StopExecutingOnLanguageChanged(UpdateLanguage);
    }
    
    private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        switch (e.PropertyName)
        {
            case nameof(IssueType):
                IsValid = ValidateInputs();
                FireUserJourneyEvent();
                break;
            case nameof(ProblemInputValue):
                // Editing the problem text clears the error message shown under it before
                // validation runs again.
                ErrorProblemInputValue = string.Empty;
                IsValid = ValidateInputs();
                break;
            case nameof(IncludeInstalledApps):
                HandleInstalledAppsUJEvents();
                break;
        }
    }
}
