/*
 * Runs the connection rating notification. VoteCommand sends each vote to analytics. A top score
 * then either shows a Trustpilot review offer in this same notification or, if the settings record
 * a past visit, replaces it with a thank-you notification. Any lower score replaces it with the
 * free-text question form. Both replacement paths first call CloseNotification, which also stops
 * the Trustpilot timer. That timer is started only when the Trustpilot offer appears. Each
 * follow-up notification calls ShowNext on the notification manager when it closes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Melranex.Communication.Pipes;
using Melranex.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Security.Contracts.Messages;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.UI.Aurora.Controls.Notifications;
using LorbeRel.Application.Commands;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources.Properties;
using LorbeRel.Shared;
using LorbeRel.Core.Interfaces.Application;

#nullable enable
namespace LorbeRel.Application.ViewModels.Connection.Notifications.ConnectionRating;

public class ConnectionRatingNotificationViewModel : PropertyChangedBase
{
    private readonly IQuery _query;
    private string heading = Translations.ConnectionRatingMainTitle;
    /// <summary>
    /// The only score that leads to the Trustpilot offer or the thank-you path; every other value
    /// opens the question form.
    /// </summary>
    private const int MaxRating = 5;

    private string? subHeading;
    private Visibility subHeadingVisibility = Visibility.Collapsed;
    private bool isVotingCollapsed;
    private bool isTrustPilotVisible;

    /// <summary>
    /// Started when the Trustpilot offer appears; its first tick stops it and closes the
    /// notification.
    /// </summary>
    private readonly DispatcherTimer _trustPilotCloseTimer;
    private readonly IBridaLiaAnalytics _bridaLiaAnalytics;
    private readonly IBrowser _browser;
    private readonly ICommandFactory _commandFactory;
    private readonly INotificationManager _notificationManager;
    private readonly IAppSettingsManager _appSettings;
    private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;
    private readonly string _csatFormReference;
    private readonly ILogger _logger;

    /// <summary>
    /// The Trustpilot time is the timer interval, and the thank-you time becomes that
    /// notification's GracePeriod. The two open-question times become the form's ExpirationTime and
    /// GracePeriod.
    /// </summary>
    private readonly TimeSpan _trustpilotNotificationCloseTime = TimeSpan.FromSeconds(10);
    private readonly TimeSpan _thankYouNotificationCloseTime = TimeSpan.FromSeconds(3);
    private readonly TimeSpan _openQuestionNotificationExpirationTime = TimeSpan.FromMinutes(5);
    private readonly TimeSpan _openQuestionNotificationCloseTime = TimeSpan.FromMinutes(1);

    public ConnectionRatingNotificationViewModel(
        IBrowser browser,
        ICommandFactory commandFactory,
        INotificationManager notificationManager,
        IBridaLiaAnalytics bridaLiaAnalytics,
        IAppSettingsManager appSettings,
        IOptionsMonitor<RemoteConfigDto> remoteConfig,
        IQuery query, string csatFormReference,
        ILogger logger)
    {
        _browser = browser;
        _commandFactory = commandFactory;
        _notificationManager = notificationManager;
        _bridaLiaAnalytics = bridaLiaAnalytics;
        _appSettings = appSettings;
        _remoteConfig = remoteConfig;
        _query = query;
        _csatFormReference = csatFormReference;
        _logger = logger;
        // VoteCommand takes the chosen score as its parameter and passes it to ExecuteVote.
        VoteCommand = commandFactory.Create<int>("VoteCommand", ExecuteVote);
        LeaveReviewCommand = commandFactory.Create("LeaveReviewCommand", LeaveReview);
        // Set through the property, so the initial null becomes an empty string and a change
        // notification is raised.
        SubHeading = string.Empty;

        // The timer is created stopped, and only ExecuteVote starts it; the tick handler is
        // attached once, here.
        _trustPilotCloseTimer = new DispatcherTimer { Interval = _trustpilotNotificationCloseTime };
        _trustPilotCloseTimer.Tick += OnTrustPilotCloseTimerTick;
    }

    public string Heading
    {
        get => heading;
        set
        {
            if (string.Equals(heading, value, StringComparison.Ordinal))
            {
                return;
            }

            heading = value;
            NotifyOfPropertyChange(nameof(Heading));
        }
    }

    public string? SubHeading
    {
        get => subHeading;
        set
        {
            if (string.Equals(subHeading, value, StringComparison.Ordinal))
            {
                return;
            }

            subHeading = value;
            NotifyOfPropertyChange(nameof(SubHeading));
        }
    }

    public IAsyncRelayCommand<int> VoteCommand { get; }

    public IAsyncRelayCommand LeaveReviewCommand { get; }

    public bool IsVotingCollapsed
    {
        get => isVotingCollapsed;
        private set
        {
            if (isVotingCollapsed == value)
            {
                return;
            }

            isVotingCollapsed = value;
            NotifyOfPropertyChange(nameof(IsVotingCollapsed));
        }
    }

    public bool IsTrustPilotVisible
    {
        get => isTrustPilotVisible;
        private set
        {
            if (isTrustPilotVisible == value)
            {
                return;
            }

            isTrustPilotVisible = value;
            NotifyOfPropertyChange(nameof(IsTrustPilotVisible));
        }
    }

    public Visibility SubHeadingVisibility
    {
        get => subHeadingVisibility;
        private set
        {
            if (subHeadingVisibility == value)
            {
                return;
            }

            subHeadingVisibility = value;
            NotifyOfPropertyChange(nameof(SubHeadingVisibility));
        }
    }

    /// <summary>
    /// While the vote buttons are showing, the close is reported as the voting stage, and after a
    /// top score as the Trustpilot stage; in any other state nothing is reported.
    /// </summary>
    public Task OnCloseClick()
    {
        if (!IsVotingCollapsed)
        {
            _bridaLiaAnalytics.ButtonClicked("vpn_connection_feedback", "close");
        }
        else if (IsTrustPilotVisible)
        {
            _bridaLiaAnalytics.ButtonClicked("vpn_connection_feedback_trustpilot", "close");
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Joins heading and subheading with no separator; a null SubHeading adds nothing.
    /// </summary>
    public override string ToString() => Heading + SubHeading;

    private async Task ExecuteVote(int vote, CancellationToken ct)
    {
        // Every vote is reported with the form reference and the score before any branching.
        _bridaLiaAnalytics.ButtonClicked(_csatFormReference, "vpn_csat_score", vote);

        if (vote == MaxRating)
        {
            // A recorded earlier Trustpilot visit skips the review offer and goes straight to the
            // thank-you notification.
            if (_appSettings.Get().WasVpnConnectionTrustPilotVisited)
            {
                await ShowThankYou();
                return;
            }

            // Here the notification stays open and changes in place: the headings switch to the
            // Trustpilot text, the votes collapse, and the close timer starts.
            _bridaLiaAnalytics.TabOrScreenShown(string.Empty, "vpn_connection_feedback_trustpilot");
            Heading = Translations.ConnectionRatingThanksTitle;
            SubHeading = Translations.ConnectionRatingTrustpilotSubheading;
            IsTrustPilotVisible = true;
            IsVotingCollapsed = true;
            SubHeadingVisibility = Visibility.Visible;
            _trustPilotCloseTimer.Start();
        }
        else
        {
            // A score other than MaxRating, for example 3, opens the free-text question.
            await ShowOpenQuestion();
        }
    }

    private async Task ShowOpenQuestion()
    {
        // The form is given the same form reference, so its analytics events line up with the
        // vote.
        var openQuestionModel = new ConnectionRatingOpenQuestionNotificationViewModel(
            _commandFactory, _notificationManager, _bridaLiaAnalytics, _csatFormReference);

        // The rating notification is closed before the form is shown in the same area.
        CloseNotification();
        _bridaLiaAnalytics.TabOrScreenShown(_csatFormReference, "vpn_csat_form");
        // The form is registered under CustomerFeedbackOpenForm, the id the form closes itself
        // with on submit. Its close button is reported through the form's own OnCloseClick.
        await _notificationManager.Show(new ConnectionRatingNotificationAreaMessage
        {
            Id = ConstResources.CustomerFeedbackOpenForm,
            Content = openQuestionModel,
            AreaName = "CommonNotificationArea",
            ExpirationTime = _openQuestionNotificationExpirationTime,
            GracePeriod = _openQuestionNotificationCloseTime,
            OnCloseClick = () => openQuestionModel.OnCloseClick(),
            OnClose = async () => await _notificationManager.ShowNext(),
        });
    }

    private async Task ShowThankYou()
    {
        CloseNotification();
        // Shown with a three-second GracePeriod and with no Id or ExpirationTime set.
        await _notificationManager.Show(new ConnectionRatingNotificationAreaMessage
        {
            Content = new ConnectionRatingThankYouNotificationViewModel(Translations.ConnectionRatingThanksTitle),
            AreaName = "CommonNotificationArea",
            GracePeriod = _thankYouNotificationCloseTime,
            OnClose = async () => await _notificationManager.ShowNext(),
        });
    }

    private async Task LeaveReview(CancellationToken ct)
    {
        // The notification is closed, and the timer stopped, before the URL lookup.
        CloseNotification();

        // Starts empty, so if the query throws, the Trustpilot address from remote config is used
        // instead.
        var url = string.Empty;
        try
        {
            // Queries for a Trustpilot URL with a QueryOptions value of two seconds; only
            // PipeException is caught, and it is logged as a warning.
            url = await _query.Query<TrustPilot, string>(new TrustPilot(), new QueryOptions(TimeSpan.FromSeconds(2)), default);
        }
        catch (PipeException e)
        {
            _logger.LogWarning(e, "Connection rating form tried to get url and failed");
        }

        // Analytics records whether a URL returned by the query ("custom") or the remote-config
        // one ("default") was opened.
        _bridaLiaAnalytics.ButtonClicked("vpn_connection_feedback_trustpilot", "leave_review", url.IsNullOrEmpty() ? "default" : "custom");
        await _browser.OpenTrustedUrl(url.IsNullOrEmpty() ? _remoteConfig.CurrentValue.TrustpilotUrl : url);
    }

    /// <summary>
    /// Stopping the timer here means a pending tick cannot close the notification again after
    /// another path has closed it.
    /// </summary>
    private void CloseNotification()
    {
        _trustPilotCloseTimer.Stop();
        _notificationManager.CloseNotification(ConstResources.CustomerFeedbackForm);
    }

    /// <summary>
    /// Runs on the first tick, one interval after the Trustpilot offer appeared.
    /// </summary>
    private void OnTrustPilotCloseTimerTick(object? sender, EventArgs e)
    {
        _trustPilotCloseTimer.Stop();
        CloseNotification();
    }
}
