/*
 * Responds to CertificateNotFound events by asking the user, at most one dialog at a time, whether
 * to trust the unknown certificate. When the user accepts, the certificate is trusted in the
 * repository and registered with the manager client. Progress and outcome are broadcast as
 * CertificateWarningResulted events. Each handled certificate is then marked as shown in the
 * repository, so later events for the same thumbprint do not prompt again. The dialog is blocked
 * until IsAppReady is set from outside.
 */
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Certificates;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Repositories;
using LorbeRel.Core.Models.Certificates;
using LorbeRel.Core.Models.Notifications;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.Services.Certificates
{
    public class UntrustedCertificateWarningService : IEventHandler<CertificateNotFound>
    {
        private readonly ICertificatesRepository _certificatesRepository;
        private readonly ICertificatesManagerClient _certificatesManagerClient;
        private readonly IEventFacade _eventFacade;
        private readonly ICertificateConfirmationDialogHandler _confirmationDialogHandler;
        /// <summary>
        /// Set while a dialog is pending so that overlapping notifications are dropped rather than
        /// queued; reset in a finally block so a failure cannot leave it stuck.
        /// </summary>
        private bool _isPopupShowing;

        /// <summary>
        /// Starts false, so every notification is ignored until some other component sets this.
        /// </summary>
        public bool IsAppReady { get; set; }

        public UntrustedCertificateWarningService(ICertificatesRepository certificatesRepository,
                                                  ICertificatesManagerClient certificatesManagerClient,
                                                  ICertificateConfirmationDialogHandler confirmationDialogHandler,
                                                  IEventFacade eventFacade)
        {
            _certificatesRepository = certificatesRepository;
            _certificatesManagerClient = certificatesManagerClient;
            _confirmationDialogHandler = confirmationDialogHandler;
            _eventFacade = eventFacade;
        }

        public async Task Handle(CertificateNotFound notification, CancellationToken cancellationToken)
        {
            await HandleCertificatePopup(notification, cancellationToken);
        }

        private async Task HandleCertificatePopup(CertificateNotFound message, CancellationToken cancellationToken)
        {
            if (CanShowPopup(message.Cert.Thumbprint))
            {
                _isPopupShowing = true;
                try
                {
                    // A Closed result is published before the dialog opens, so listeners see a
                    // reset state before the real outcome arrives.
                    await _eventFacade.Publish(new CertificateWarningResulted(CertificateWarningResult.Closed), CancellationToken.None);

                    var result = await _confirmationDialogHandler.ShowCertificateConfirmationDialog(ParseCertificateOwnersName(message.Cert.IssuerName.Name),
                                                                                                    ParseCertificateOwnersName(message.Cert.SubjectName.Name),
                                                                                                    message.Cert.NotBefore.ToShortDateString(),
                                                                                                    message.Cert.NotAfter.ToShortDateString(),
                                                                                                    message.Cert.Thumbprint);

                    // Only an explicit true counts as acceptance; false and null (no answer) both
                    // fall through to Rejected.
                    if (result == true)
                    {
                        // The local repository is updated first, then the manager client; if the
                        // client call throws, the Accepted event and the Shown flag below are
                        // skipped.
                        _certificatesRepository.TrustCertificate(message.Cert);
                        await _certificatesManagerClient.AddTrustedCertificate(message.Cert);
                        await _eventFacade.Publish(new CertificateWarningResulted(CertificateWarningResult.Accepted), CancellationToken.None);
                    }
                    else
                    {
                        await _eventFacade.Publish(new CertificateWarningResulted(CertificateWarningResult.Rejected), CancellationToken.None);
                    }

                    // Marked for both accept and reject, so the user is asked once per thumbprint;
                    // an exception earlier in the try leaves it unmarked and a later event can
                    // prompt again.
                    _certificatesRepository.Certificates[message.Cert.Thumbprint].Shown = true;
                }
                finally
                {
                    _isPopupShowing = false;
                }
            }
        }

        private bool CanShowPopup(string thumbprint)
        {
            // Checked in this order, so the repository lookup by thumbprint only happens when the
            // app is ready and no dialog is open.
            return IsAppReady && !_isPopupShowing && !_certificatesRepository.Certificates[thumbprint].Shown;
        }

        private string ParseCertificateOwnersName(string certName)
        {
            try
            {
                // Returns everything after the first "CN=": "O=Org, CN=host.example" gives
                // "host.example", but "CN=host, O=Org" gives "host, O=Org".
                var index = certName.IndexOf("CN=");
                if (index < 0)
                {
                    return certName;
                }

                return certName.Substring(index + 3);
            }
            catch (Exception)
            {
                return certName;
            }
        }
    }
}
