/*
 * Backs the Dark Web Monitor view for a user without a subscription. Its single action, the
 * subscribe-now click, asks the manager to show the unsubscribed-user modal, then publishes an
 * analytics event and a journey event.
 */
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.DarkWebMonitor;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.DarkWebMonitor;
using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Application.ViewModels.DarkWebMonitor
{
    public class UnsubscribedViewModel : DarkWebMonitorBaseViewModel
    {
        public UnsubscribedViewModel(
            ITranslationProvider translationProvider,
            IEventFacade eventFacade,
            IDarkWebMonitorManager darkWebMonitorManager) : base(translationProvider, eventFacade, darkWebMonitorManager)
        {
        }

        public void OnSubscribeNowClicked()
        {
            // The modal call comes first. Both events are sent after it and are not awaited.
            DarkWebMonitorManager.ShowUnsubscribedUserModal();

            EventFacade.PublishAndForget(
                new AnalyticsEvent(
                    UIAnalyticItemType.Button,
                    "subscribe_now",
                    "DWM_homeScreen"),
                default);

            EventFacade.PublishAndForget(
                new SubscribeNowClicked(),
                default);
        }
    }
}
