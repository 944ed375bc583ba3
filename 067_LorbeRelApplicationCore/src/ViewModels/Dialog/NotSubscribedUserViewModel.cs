/*
 * Dialog screen that shows an email between two translated text fragments. The theme is read once
 * at construction, and its single action publishes an expired-subscription click event with no
 * location and then asks to close.
 */
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Theming;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Messages.Membership;
using LorbeRel.Resources;

namespace LorbeRel.Application.Core.ViewModels.Dialog
{
    public class NotSubscribedUserViewModel : ThemeAwareScreen
    {
        private readonly IEventFacade _eventFacade;
        private string _email;

        public NotSubscribedUserViewModel(IEventFacade eventFacade, IThemeManager themeManager, string email = null)
        {
            _eventFacade = eventFacade;
            // A null email becomes an empty string, so Email is not null right after construction.
            SetEmail(email);
            CurrentTheme = themeManager.GetCurrentTheme();
        }

        public string Email
        {
            get => _email;
            set => Set(ref _email, value);
        }

        public string RenewSubscriptionDescriptionPreEmail
        {
            // The text is looked up on every read, and the empty setter discards writes, so a
            // binding cannot change it.
            get => TranslationKeys.RenewSubscriptionDescriptionPreEmail.GetValue();
            set { }
        }

        public string RenewSubscriptionDescriptionAfterEmail
        {
            get => TranslationKeys.RenewSubscriptionDescriptionAfterEmail.GetValue();
            set { }
        }

        public void Click()
        {
            _eventFacade.Publish(new ActivateExpiredSubscriptionClicked(ClickLocation: null));
            TryCloseAsync();
        }

        private void SetEmail(string email)
        {
            if (email != null)
            {
                Email = email;
            }
            else
            {
                Email = string.Empty;
            }
        }
    }
}
