/*
 * Backs a dialog that holds a source reference string. A click publishes an expired Threat
 * Protection Pro activation event carrying that reference through the event facade, then closes
 * the dialog.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Messages.Membership;

namespace LorbeRel.Application.ViewModels.Dialog
{
    public class NotSubscribedThreatProtectionViewModel : Screen
    {
        private readonly IEventFacade _eventFacade;
        private string _fromReference;

        public NotSubscribedThreatProtectionViewModel(IEventFacade eventFacade, string fromReference)
        {
            _eventFacade = eventFacade;
            FromReference = fromReference;
        }

        public string FromReference
        {
            get => _fromReference;
            set
            {
                if (string.Equals(_fromReference, value, StringComparison.Ordinal))
                {
                    return;
                }

                _fromReference = value;
                NotifyOfPropertyChange();
            }
        }

        public async Task Click()
        {
            // The publish is awaited before TryCloseAsync, so the dialog closes only once the
            // publish task completes; if it throws, the close is never reached.
            await _eventFacade.Publish(new ActivateExpiredThreatProtectionProSubscriptionClicked(FromReference));
            await TryCloseAsync();
        }
    }
}
