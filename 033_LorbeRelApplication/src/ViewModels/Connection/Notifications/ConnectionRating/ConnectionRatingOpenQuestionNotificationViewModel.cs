/*
 * Backs the free-text feedback form shown after a score below the top. Feedback drives a live
 * character counter. SubmitCommand reports the text to analytics, capped at FreeformLengthCap,
 * then closes the form and shows a thank-you notification. OnCloseClick only reports the close to
 * analytics.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using BrareVan.UI.Aurora.Controls.Notifications;
using LorbeRel.Application.Commands;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Resources.Properties;
using LorbeRel.Shared;

#nullable enable
namespace LorbeRel.Application.ViewModels.Connection.Notifications.ConnectionRating;

public class ConnectionRatingOpenQuestionNotificationViewModel : PropertyChangedBase
{
    /// <summary>
    /// Limit on the reported feedback length; it is also the denominator in both counters, and
    /// longer text is cut by LimitedFeedback.
    /// </summary>
    private const int FreeformLengthCap = 4000;
    private readonly INotificationManager _notificationManager;
    private readonly IBridaLiaAnalytics _bridaLiaAnalytics;
    private readonly string _csatFormReference;
    private string feedback = string.Empty;
    private readonly TimeSpan _thankYouNotificationCloseTime = TimeSpan.FromSeconds(3);
    public string Heading { get; } = Translations.ConnectionRatingOpenQuestionTitle;

    public ConnectionRatingOpenQuestionNotificationViewModel(ICommandFactory commandFactory,
        INotificationManager notificationManager, IBridaLiaAnalytics bridaLiaAnalytics, string csatFormReference)
    {
        _notificationManager = notificationManager;
        _bridaLiaAnalytics = bridaLiaAnalytics;
        _csatFormReference = csatFormReference;
        SubmitCommand = commandFactory.Create("SubmitCommand", Submit);
    }

    public string Feedback
    {
        get => feedback;
        set
        {
            if (string.Equals(feedback, value, StringComparison.Ordinal))
            {
                return;
            }

            feedback = value;
            // Both counters are computed from Feedback, so they are notified each time it changes.
            NotifyOfPropertyChange(nameof(CharacterCount));
            NotifyOfPropertyChange(nameof(CharacterCountAlt));
            NotifyOfPropertyChange(nameof(Feedback));
        }
    }

    public string CharacterCount => $"{Feedback.Length}/{FreeformLengthCap}";

    /// <summary>
    /// The accessibility counter: the localized format receives the used length and then the cap.
    /// </summary>
    public string CharacterCountAlt => string.Format(AccessibilityTranslations.ConnectionRatingOpenQuestionCharactersUsedAlt, Feedback.Length, FreeformLengthCap);

    public IAsyncRelayCommand SubmitCommand { get; }

    public string SubHeading { get; } = Translations.ConnectionRatingOpenQuestion;

    public Task OnCloseClick()
    {
        _bridaLiaAnalytics.ButtonClicked(_csatFormReference, "vpn_csat_form", "close");
        return Task.CompletedTask;
    }

    private async Task Submit(CancellationToken ct)
    {
        // The capped text is reported before the form closes.
        _bridaLiaAnalytics.ButtonClicked(_csatFormReference, "vpn_csat_form", LimitedFeedback());
        await CloseNotification();

        await _notificationManager.Show(new ConnectionRatingNotificationAreaMessage
        {
            Content = new ConnectionRatingThankYouNotificationViewModel(Translations.ConnectionRatingThanksTitle),
            AreaName = "CommonNotificationArea",
            GracePeriod = _thankYouNotificationCloseTime,
            OnClose = async () => await _notificationManager.ShowNext(),
        });
    }

    private Task CloseNotification() => _notificationManager.CloseNotification(ConstResources.CustomerFeedbackOpenForm);

    /// <summary>
    /// Text of up to 4000 UTF-16 units is returned unchanged. Longer text is cut without splitting
    /// a surrogate pair. For example, with 4001 units where index 3999 is a high surrogate, 3999
    /// units are kept instead of 4000.
    /// </summary>
    private string LimitedFeedback()
    {
        if (Feedback.Length <= FreeformLengthCap)
        {
            return Feedback;
        }

        var truncationLength = FreeformLengthCap;

        if (char.IsHighSurrogate(Feedback[truncationLength - 1]))
        {
            truncationLength--;
        }

        return Feedback.Substring(0, truncationLength);
    }
}
