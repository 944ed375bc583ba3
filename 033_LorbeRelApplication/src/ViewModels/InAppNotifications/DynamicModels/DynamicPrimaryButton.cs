using LorbeRel.Core.Interfaces;

namespace LorbeRel.Application.ViewModels.InAppNotifications.DynamicModels;

/// <summary>
/// Primary button of dynamic content; a click is published with its link, text and analytics key.
/// </summary>
public class DynamicPrimaryButton(string text, string hyperlink, string eventKey, IEventFacade eventFacade)
    : DynamicButton(text, hyperlink, eventKey)
{
    public override void OnClick()
    {
        eventFacade.PublishAsync(new InAppNotificationsDynamicButtonClicked(HyperLink, Text, AnalyticsKey)).SafeIgnore();
    }
}
