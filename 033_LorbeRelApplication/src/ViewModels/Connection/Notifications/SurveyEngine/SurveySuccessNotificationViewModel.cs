/*
 * View model for the survey thank-you notification, whose only content is a fixed English ToString
 * message.
 */
using Caliburn.Micro;
namespace LorbeRel.Application.ViewModels.Connection.Notifications.SurveyEngine;

public class SurveySuccessNotificationViewModel : PropertyChangedBase
{
    public override string ToString()
    {
        return "Thanks for your feedback!";
    }
}
