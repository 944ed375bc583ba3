/*
 * Shows a confirmation pop-up for a certificate arriving in a CertificateNotFound notification and
 * records the user's choice. The handler rebuilds the certificate from its raw bytes and checks
 * readiness and a single-dialog flag before asking the dialog service. If the user accepts, it
 * stores the certificate in the repository and publishes CertificateTrusted with its bytes.
 * Analytics events mark the pop-up and each button choice. Failures during the dialog flow are
 * logged and sent to crash reporting instead of escaping Handle.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using Melranex.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.Certificates;
using BrareVan.LorbeRel.Security.Contracts.Tokens.Events;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using LorbeRel.Application.ViewModels.MessageBoxes.Dialogs;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Resources;
using LorbeRel.Shared;
using LorbeRel.Core.Interfaces.Repositories;

namespace LorbeRel.Application.UIServices.Certificates;

public class UntrustedCertificateWarningService : IEventHandler<CertificateNotFound>
{
    #region Analytics

    private static readonly AnalyticsEvent _popupShown = new(
        UIAnalyticItemType.None,
        "MITM_detected_popup");

    private static readonly AnalyticsEvent _trustClicked = new(
        UIAnalyticItemType.Button,
        "trust_certificate",
        "MITM_detected_popup");

    private static readonly AnalyticsEvent _doNotTrustClicked = new(
        UIAnalyticItemType.Button,
        "dont_trust_certificate",
        "MITM_detected_popup");

    #endregion

    private readonly ICertificatesRepository _certificatesRepository;
    private readonly IEventSource _eventSource;
    private readonly IDialogService _dialogService;
    private readonly IEventFacade _eventFacade;
    private readonly ICrashReporting _crashReporting;
    private readonly ILogger<UntrustedCertificateWarningService> _logger;
    /// <summary>
    /// Stays set for the whole dialog round trip. A second notification arriving while a pop-up is
    /// open is dropped rather than stacked.
    /// </summary>
    private bool _isShowing;
    private const string CanonicalNameFieldKey = "CN=";

    public UntrustedCertificateWarningService(
        ICertificatesRepository certificatesRepository,
        IEventSource eventSource,
        IDialogService dialogService,
        IEventFacade eventFacade,
        ICrashReporting crashReporting,
        ILogger<UntrustedCertificateWarningService> logger)
    {
        _certificatesRepository = certificatesRepository;
        _eventSource = eventSource;
        _dialogService = dialogService;
        _eventFacade = eventFacade;
        _crashReporting = crashReporting;
        _logger = logger;
    }

    /// <summary>
    /// Stays false until it is set from outside. While it is false, every notification is ignored
    /// and its certificate is not marked as shown, so the same certificate can prompt again later.
    /// </summary>
    public bool IsAppReady { get; set; } = false;

    public async Task Handle(CertificateNotFound notification, CancellationToken cancellationToken)
    {
        await HandleCertificatePopup(notification);
    }

    private async Task HandleCertificatePopup(CertificateNotFound message)
    {
        // The certificate is parsed from the raw bytes so its thumbprint can key the repository
        // lookup and the later update.
        var certDeepCopy = new X509Certificate2(message.RawCertificateData);
        if (!CanShowPopup(certDeepCopy.Thumbprint))
        {
            return;
        }

        try
        {
            _isShowing = true;

            PublishAnalyticsEvent(_popupShown);
            await ProcessUserDecision(certDeepCopy);
            // The certificate is marked as shown only after the dialog finishes, whatever the
            // reply, so a refused certificate is not asked about again. If anything above throws,
            // the mark stays unset and a later notification can show the pop-up again.
            _certificatesRepository.Certificates[certDeepCopy.Thumbprint].IsShown = true;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Certificate pop-up handling failed");
            _crashReporting.SendException(ex).SafeIgnore();
        }
        finally
        {
            // Cleared in finally so that a failure does not block every future pop-up.
            _isShowing = false;
        }
    }

    // don't show the certificate warning if the popup was already shown or is in the process of displaying
    private bool CanShowPopup(string? thumbprint)
        => IsAppReady
        && thumbprint is not null
        && !_isShowing
        && !_certificatesRepository.Certificates[thumbprint].IsShown;

    private async Task ProcessUserDecision(X509Certificate2 certDeepCopy)
    {
        // Any result other than Accept is treated as a refusal.
        var userReply = await _dialogService.ShowCustomConfirmationDialog(CreateDialogViewModel(certDeepCopy));
        if (userReply != ConfirmationDialogResult.Accept)
        {
            PublishAnalyticsEvent(_doNotTrustClicked);
            return;
        }
        PublishAnalyticsEvent(_trustClicked);

        // The repository is updated before CertificateTrusted goes out with the certificate's raw
        // bytes.
        _certificatesRepository.TrustCertificate(certDeepCopy);
        await _eventSource.Publish(new CertificateTrusted(certDeepCopy.RawData));
    }

    private static CertificateConfirmationDialogViewModel CreateDialogViewModel(X509Certificate2 certDeepCopy)
    {
        // A null distinguished name falls back to the localized unknown text. That text then
        // passes through the CN parser unchanged unless it contains CN=.
        var issuer = ParseCertificateOwnersName(certDeepCopy.IssuerName.Name
            ?? TranslationKeys.GeneralUnknown.GetEnumValue());
        var subject = ParseCertificateOwnersName(certDeepCopy.SubjectName.Name
            ?? TranslationKeys.GeneralUnknown.GetEnumValue());

        return new CertificateConfirmationDialogViewModel(
            issuer,
            subject,
            certDeepCopy.NotBefore.ToShortDateStringLocalised(),
            certDeepCopy.NotAfter.ToShortDateStringLocalised(),
            certDeepCopy.Thumbprint);
    }

    // extract the text following CN= for both issuer and subject.
    private static string ParseCertificateOwnersName(string certName)
    {
        // this is the fallback in case issuer or subject cannot be parsed correctly from the text
        try
        {
            var index = certName.IndexOf(CanonicalNameFieldKey, StringComparison.OrdinalIgnoreCase);
            if (index < 0)
            {
                return certName;
            }
            // Everything after the first CN= is kept. For example, "O=Org, CN=Example Root" gives
            // "Example Root", while "CN=Example Root, O=Org" gives "Example Root, O=Org". A name
            // without CN= is returned whole.
            return certName[(index + CanonicalNameFieldKey.Length)..];
        }
        catch
        {
            return certName;
        }
    }

    /// <summary>
    /// PublishAndForget is not awaited here, so the dialog flow never waits on analytics.
    /// </summary>
    private void PublishAnalyticsEvent(AnalyticsEvent analyticsEvent) => _eventFacade.PublishAndForget(analyticsEvent);
}
