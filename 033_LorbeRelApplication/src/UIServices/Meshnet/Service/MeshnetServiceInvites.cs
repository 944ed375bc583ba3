/*
 * Wraps the Meshnet device repository's invite calls so that failures are logged and returned as
 * values instead of thrown, and keeps in-app invite notifications in step with the invites
 * actually received. InviteDevice and AcceptInvite go through SafeExecute, which validates the
 * repository result, runs an optional follow-up and maps any exception to a Fail result carrying
 * its error code. The other calls catch exceptions themselves, report them through ReportToCrash
 * and fall back to a fixed result. SyncNotificationWithReceivedInvites matches notifications to
 * received invites by token and removes those left without one.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.ErrorDrain.Types;
using BrareVan.Infrastructure.Logging.Extensions;
using FendaTo.Core.Interfaces;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Messages.InAppNotifications;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Shared;
using LorbeRel.Core.Interfaces.InAppNotifications;
using IDeveloperAnalytics = FendaTo.Core.Interfaces.IDeveloperAnalytics;

namespace LorbeRel.Application.UIServices.Meshnet.Service;

public class MeshnetServiceInvites : IMeshnetServiceInvites
{
    private readonly IMeshnetDeviceRepository _meshnetDeviceRepository;
    private readonly IMeshnetServiceRefresher _meshnetServiceRefresher;
    private readonly IEventFacade _eventFacade;
    private readonly ILogger _log;
    private readonly IInAppNotificationService _notificationService;
    private readonly IDeveloperAnalytics _developerAnalytics;
    /// <summary>
    /// Error codes that SafeExecute logs at information level instead of sending through
    /// ReportToCrash.
    /// </summary>
    private readonly int[] _discardedErrors;

    public MeshnetServiceInvites(IMeshnetDeviceRepository meshnetDeviceRepository,
        IMeshnetServiceRefresher meshnetServiceRefresher,
        IInAppNotificationService notificationService,
        IEventFacade eventFacade,
        ILogger<MeshnetServiceInvites> logger,
        IDeveloperAnalytics developerAnalytics)
    {
        _meshnetDeviceRepository = meshnetDeviceRepository;
        _meshnetServiceRefresher = meshnetServiceRefresher;
        _eventFacade = eventFacade;
        _log = logger;
        _notificationService = notificationService;
        _developerAnalytics = developerAnalytics;
        _discardedErrors = new[] { 101116, 101108, 101107 };
    }

    public async Task<MeshnetReturnStatusWithError> InviteDevice(string email, bool allowIncomingConnection,
        bool allowTrafficRouting, bool allowPeerLocalNetworkAccess, bool allowPeerSendFiles)
    {
        // No follow-up action is passed, so a successful invite triggers no refresh.
        return await SafeExecute(
            async () =>
                await _meshnetDeviceRepository.InviteDevice(email, allowIncomingConnection,
                    allowTrafficRouting, allowPeerLocalNetworkAccess, allowPeerSendFiles),
            "Failed to invite device",
            MeshnetExceptionType.InviteMeshnetDeviceFailed);
    }

    public async Task<MeshnetReturnStatusWithError> AcceptInvite(string inviteToken, bool allowIncomingConnection,
        bool allowTrafficRouting, bool allowPeerLocalNetworkAccess, bool allowPeerSendFiles)
    {
        // The refresh runs only after the result passes ExecuteWithValidate. An exception from the
        // refresh is caught by SafeExecute as well, so the call then returns a Fail result.
        return await SafeExecute(
            async () =>
                await _meshnetDeviceRepository
                    .AcceptInvite(inviteToken, allowIncomingConnection, allowTrafficRouting,
                        allowPeerLocalNetworkAccess, allowPeerSendFiles).ConfigureAwait(false),
            "Failed to accept invite",
            MeshnetExceptionType.AcceptInviteFailed,
            () => _meshnetServiceRefresher.Refresh());
    }

    /// <summary>
    /// Unlike the SafeExecute methods, this returns a plain status: whatever ExecuteWithValidate
    /// yields, or Fail when anything throws. Every exception is reported; none is filtered by
    /// _discardedErrors.
    /// </summary>
    public async Task<MeshnetReturnStatus> CancelInvite(string inviteToken)
    {
        try
        {
            var cancelInviteReturnStatus = await _meshnetDeviceRepository
                .CancelInvite(inviteToken).ConfigureAwait(false);
            return cancelInviteReturnStatus.ExecuteWithValidate(
                MeshnetExceptionType.CancelInviteFailed,
                "Failed to cancel invite.");
        }
        catch (Exception ex)
        {
            ReportToCrash(
                MeshnetExceptionType.CancelInviteFailed,
                "Failed to cancel invite",
                ex);
            return MeshnetReturnStatus.Fail;
        }
    }

    /// <summary>
    /// Returns the repository's result without validation. Exceptions are reported through
    /// ReportToCrash.
    /// </summary>
    public async Task<MeshnetReturnStatusWithError> RejectInvite(string inviteToken)
    {
        try
        {
            var rejectInviteReturnStatus = await _meshnetDeviceRepository
                .RejectInvite(inviteToken);

            return rejectInviteReturnStatus;
        }
        catch (Exception ex)
        {
            ReportToCrash(
                MeshnetExceptionType.RejectInviteFailed,
                "Failed to reject invite",
                ex);
            return MeshnetReturnStatusWithError.Success();
        }
    }

    /// <summary>
    /// Removes invite notifications that no longer match any received invite. For example, with an
    /// empty receivedInvites array, every MeshInvite notification whose first action has parameters
    /// is cleared from preview, deleted and announced as expired. Notifications without parameters
    /// are left alone.
    /// </summary>
    public void SyncNotificationWithReceivedInvites(MeshnetInvitation[] receivedInvites)
    {
        var meshInviteNotification = _notificationService.GetNotifications();
        foreach (var notificationData in meshInviteNotification)
        {
            if (notificationData.InAppNotificationType == InAppNotificationEventType.MeshInvite)
            {
                var notificationActionParams = notificationData.AppNotification?.Actions?.First().Parameters;

                if (notificationActionParams != null)
                {
                    // Contains here is a substring test of each token against the parameter
                    // string, so a notification is kept when any received token appears inside it.
                    if (receivedInvites.FirstOrDefault(x => notificationActionParams.Contains(x.Token)) == null)
                    {
                        // Looks up by the whole parameter string. It yields an empty string when
                        // nothing matches, which the check below skips.
                        var notificationId = GetNotificationId(notificationActionParams);
                        if (!string.IsNullOrWhiteSpace(notificationId))
                        {
                            _eventFacade.PublishAsync(
                                new InAppNotificationPreviewClearMessage(notificationId));
                        }

                        _notificationService.DeleteMeshnetInvitationNotification(notificationActionParams);

                        // Like the preview clear above, this event is published without awaiting.
                        _eventFacade.PublishAsync(new InAppNotificationExpired(notificationData.Id));
                    }
                }
            }
        }
    }

    /// <summary>
    /// On failure an empty array is returned, so callers see the same result as having no sent
    /// invites.
    /// </summary>
    public async Task<MeshnetInvitation[]> GetSentInvites()
    {
        try
        {
            return await _meshnetDeviceRepository.GetSentInvites();
        }
        catch (Exception ex)
        {
            ReportToCrash(MeshnetExceptionType.InvitesFailedToGetSentInvites,
                "Failed to get sent Meshnet invites", ex);
            return Array.Empty<MeshnetInvitation>();
        }
    }

    /// <summary>
    /// Same fallback as GetSentInvites: a failure looks to callers like having no received invites.
    /// </summary>
    public async Task<MeshnetInvitation[]> GetReceivedInvites()
    {
        try
        {
            return await _meshnetDeviceRepository.GetReceivedInvites();
        }
        catch (Exception ex)
        {
            ReportToCrash(MeshnetExceptionType.InvitesFailedToGetReceivedInvites,
                "Failed to get received Meshnet invites", ex);
            return Array.Empty<MeshnetInvitation>();
        }
    }

    /// <summary>
    /// Wraps the exception in a MeshnetException whose message joins the status text and the
    /// original message, keeps the original as the inner exception, and logs it as an error report.
    /// </summary>
    private void ReportToCrash(MeshnetExceptionType type, string statusError, Exception e)
    {
        var meshnetException = new MeshnetException(
            type,
            $"{statusError}: {e.Message}",
            e);
        _log.LogErrorReport(meshnetException.StampStackTrace(), "Meshnet error: {0}.", statusError);
    }

    /// <summary>
    /// Runs func, validates its result with ExecuteWithValidate, then runs additionalFunc; an
    /// exception from any of the three lands in the catch. The returned status is the validated
    /// one, so the follow-up's own outcome is not part of it.
    /// </summary>
    private async Task<MeshnetReturnStatusWithError> SafeExecute(Func<Task<MeshnetReturnStatusWithError>> func,
        string statusError, MeshnetExceptionType exceptionType, Func<Task>? additionalFunc = null)
    {
        try
        {
            var acceptInviteReturnStatus = (await func()).ExecuteWithValidate(exceptionType, _developerAnalytics);

            if (additionalFunc != null)
            {
                await additionalFunc();
            }

            return acceptInviteReturnStatus;
        }
        catch (Exception e)
        {
            // Only a MeshnetException carries a code; any other exception counts as 0, which is
            // not in _discardedErrors and so is always reported. For example, a MeshnetException
            // with code 101116 is only logged as information, while one with another code is
            // reported with that code in its message.
            int errorCode = e is MeshnetException meshnetException ? meshnetException.ErrorCode : 0;
            if (_discardedErrors.Contains(errorCode))
            {
                _log.LogInformation(e, "{statusError}.", statusError);
            }
            else
            {
                ReportToCrash(exceptionType, $"{statusError}. Error code: {errorCode}", e);
            }

            // The caller gets Fail with the exception message and the code, for discarded codes
            // too.
            return new MeshnetReturnStatusWithError(e.Message, MeshnetReturnStatus.Fail, errorCode);
        }
    }

    /// <summary>
    /// Returns the MessageId of the first notification whose first action's parameters contain
    /// inviteToken, or string.Empty, never null, when none does.
    /// </summary>
    private string? GetNotificationId(string inviteToken)
    {
        var notificationData = _notificationService.GetNotifications().FirstOrDefault(notificationData =>
            notificationData.AppNotification?.Actions?.First().Parameters.Contains(inviteToken) == true);
        return notificationData is null ? string.Empty : notificationData.MessageId;
    }
}
