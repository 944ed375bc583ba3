/*
 * Dialog screen that reads its theme once from the theme manager at construction. Its single
 * action publishes a fresh-subscription click event with no click location and then asks to close
 * itself.
 */
using LorbeRel.Application.Core.Services.Theming;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Messages.Membership;
namespace LorbeRel.Application.Core.ViewModels.Dialog
{
    public class NeverSubscribedUserViewModel : ThemeAwareScreen
    {
        private readonly IEventFacade _eventFacade;

        public NeverSubscribedUserViewModel(IEventFacade eventFacade, IThemeManager themeManager)
        {
            _eventFacade = eventFacade;
            CurrentTheme = themeManager.GetCurrentTheme();
        }

        public void Click()
        {
            _eventFacade.Publish(new ActivateFreshSubscriptionClicked(ClickLocation: null));
            TryCloseAsync();
        }
    }
}
