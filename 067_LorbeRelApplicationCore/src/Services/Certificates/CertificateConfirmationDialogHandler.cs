/*
 * Asks the user whether to accept a certificate by publishing a dialog message on the UI thread
 * and returning the answer carried back on that message.
 */
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Certificates;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.MessageBoxes;
using System.Threading.Tasks;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.Services.Certificates
{
    public class CertificateConfirmationDialogHandler : ICertificateConfirmationDialogHandler
    {
        private readonly IEventFacade _eventFacade;

        public CertificateConfirmationDialogHandler(IEventFacade eventFacade)
        {
            _eventFacade = eventFacade;
        }

        /// <summary>
        /// The certificate fields arrive as display-ready strings, so date formatting and name
        /// parsing are done by the caller.
        /// </summary>
        public async Task<bool?> ShowCertificateConfirmationDialog(string issuer, string issuedTo, string validFrom, string validTo, string thumbprint)
        {
            var dialogMessage = new ShowCertificateDialogMessage(issuer, issuedTo, validFrom, validTo, thumbprint);
            await _eventFacade.PublishOnUIThreadAsync(dialogMessage, "ShowCertificateConfirmationDialog");
            // The answer is read back from the same message instance once the publish has been
            // awaited, so it carries whatever the UI-side handler stored in Accepted.
            return dialogMessage.Accepted;
        }
    }
}
