/*
 * Backs a dialog whose one action publishes a fresh-subscription request carrying the reference it
 * was opened from, then closes.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Messages.Membership;

namespace LorbeRel.Application.ViewModels.Dialog;

public class NeverSubscribedUserViewModel : Screen
{
    private readonly IEventFacade _eventFacade;
    private string _fromReference;

    public NeverSubscribedUserViewModel(IEventFacade eventFacade, string fromReference)
    {
        _eventFacade = eventFacade;
        FromReference = fromReference;
    }

    public string FromReference
    {
        get => _fromReference;
        set
        {
            // The comparison is ordinal and case-sensitive; an equal value, including null
            // replaced by null, raises no change notification.
            if (string.Equals(_fromReference, value, StringComparison.Ordinal))
            {
                return;
            }

            _fromReference = value;
            NotifyOfPropertyChange(nameof(FromReference));
        }
    }

    /// <summary>
    /// Awaits publishing before TryCloseAsync, so an exception there leaves the dialog open.
    /// </summary>
    public async Task Click()
    {
        await _eventFacade.PublishAsync(new ActivateFreshSubscriptionClicked(FromReference), default);
        await TryCloseAsync();
    }
}
