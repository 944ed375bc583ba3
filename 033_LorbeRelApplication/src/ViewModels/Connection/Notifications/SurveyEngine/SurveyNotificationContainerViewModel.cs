/*
 * Pairs a survey question with the screen view model that answers it.
 */
using Caliburn.Micro;
namespace LorbeRel.Application.ViewModels.Connection.Notifications.SurveyEngine;

public class SurveyNotificationContainerViewModel : PropertyChangedBase
{
    public SurveyNotificationContainerViewModel(string question, object screen)
    {
        Question = question;
        Screen = screen;
    }

    public string Question { get; }

    public object Screen { get; }

    public override string ToString()
    {
        // Gives a readable text, prefixed with the survey dialog label, for anything that shows
        // this object as a string.
        return $"Survey dialog. {Question}";
    }
}
