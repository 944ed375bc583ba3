/*
 * View model for a dialog about an unsubscribed user: it holds an email, a reference string from
 * the caller and two translated description texts, all raising change notifications. Its Click
 * action publishes ActivateExpiredSubscriptionClicked carrying that reference, then closes the
 * dialog.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Messages.Membership;
using LorbeRel.Resources;
namespace LorbeRel.Application.ViewModels.Dialog;

public class NotSubscribedUserViewModel : Screen
{
    private readonly IEventFacade _eventFacade;

    private string _email;
    private string _fromReference;
    /// <summary>
    /// Both description fields start from TranslationKeys entries read through GetEnumValue; their
    /// public setters can replace them later.
    /// </summary>
    private string _renewSubscriptionDescriptionPreEmail = TranslationKeys.RenewSubscriptionDescriptionPreEmail.GetEnumValue();
    private string _renewSubscriptionDescriptionAfterEmail = TranslationKeys.RenewSubscriptionDescriptionAfterEmail.GetEnumValue();

    public NotSubscribedUserViewModel(IEventFacade eventFacade, string fromReference, string email = null)
    {
        _eventFacade = eventFacade;
        // SetEmail writes through the Email setter, so a null argument still raises a change
        // notification, with an empty string.
        SetEmail(email);
        FromReference = fromReference;
    }

    public string Email
    {
        get => _email;
        set
        {
            // Assigning the current value returns early, so setting "a" twice raises only one
            // notification.
            if (Equals(_email, value))
            {
                return;
            }
            _email = value;
            NotifyOfPropertyChange(nameof(Email));
        }
    }

    public string FromReference
    {
        get => _fromReference;
        set
        {
            if (Equals(_fromReference, value))
            {
                return;
            }
            _fromReference = value;
            NotifyOfPropertyChange(nameof(FromReference));
        }
    }

    public string RenewSubscriptionDescriptionPreEmail
    {
        get => _renewSubscriptionDescriptionPreEmail;
        set
        {
            if (Equals(_renewSubscriptionDescriptionPreEmail, value))
            {
                return;
            }
            _renewSubscriptionDescriptionPreEmail = value;
            NotifyOfPropertyChange(nameof(RenewSubscriptionDescriptionPreEmail));
        }
    }

    public string RenewSubscriptionDescriptionAfterEmail
    {
        get => _renewSubscriptionDescriptionAfterEmail;
        set
        {
            if (Equals(_renewSubscriptionDescriptionAfterEmail, value))
            {
                return;
            }
            _renewSubscriptionDescriptionAfterEmail = value;
            NotifyOfPropertyChange(nameof(RenewSubscriptionDescriptionAfterEmail));
        }
    }

    public async Task Click()
    {
        // The publish is awaited before closing, so if it throws, TryCloseAsync is never reached
        // and the dialog stays open.
        await _eventFacade.PublishAsync(new ActivateExpiredSubscriptionClicked(FromReference));
        await TryCloseAsync();
    }

    private void SetEmail(string email)
    {
        if (email != null)
        {
            Email = email;
            return;
        }

        // A null email becomes an empty string, so right after construction Email is never null.
        Email = string.Empty;
    }
}
