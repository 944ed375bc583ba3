/*
 * Wraps the device repository's invite operations so that callers get status values or lists
 * instead of exceptions. Failed statuses are turned into MeshnetException by ExecuteWithValidate,
 * and every caught exception is logged and sent to crash reporting before a failed status or an
 * empty list is returned. Accepting or rejecting an invite also removes the matching in-app
 * invitation notification, and accepting refreshes the mesh. SyncNotificationWithReceivedInvites
 * deletes invitation notifications whose token no longer matches any received invite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.InAppNotifications;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Meshnet;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;

namespace LorbeRel.Application.Core.Services.MeshNet.Service
{
    public class MeshnetServiceInvites : IMeshnetServiceInvites
    {
        private readonly IMeshnetDeviceRepository _meshnetDeviceRepository;
        private readonly IMeshnetServiceRefresher _meshnetServiceRefresher;
        private readonly ICrashReporting _crashReporting;
        private readonly IInAppNotificationService _notificationService;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        public MeshnetServiceInvites(
            IMeshnetDeviceRepository meshnetDeviceRepository,
            IMeshnetServiceRefresher meshnetServiceRefresher,
            ICrashReporting crashReporting,
            IInAppNotificationService notificationService)
        {
            _meshnetDeviceRepository = meshnetDeviceRepository;
            _meshnetServiceRefresher = meshnetServiceRefresher;
            _crashReporting = crashReporting;
            _notificationService = notificationService;
        }

        public async Task<MeshnetReturnStatusWithError> InviteDevice(string email, bool allowIncomingConnection, bool allowTrafficRouting, bool allowPeerLocalNetworkAccess)
        {
            // No follow-up action is passed, so a successful invite does not refresh the mesh.
            return await SafeExecute(
                () => _meshnetDeviceRepository.InviteDevice(email, allowIncomingConnection, allowTrafficRouting, allowPeerLocalNetworkAccess),
                "Failed to invite device",
                MeshnetExceptionType.InviteDeviceFailed);
        }

        /// <summary>
        /// The repository accepts first, then the mesh is refreshed, then the notification is
        /// removed; if either of the first two steps fails, SafeExecute returns Failed and the
        /// notification stays.
        /// </summary>
        public async Task<MeshnetReturnStatusWithError> AcceptInvite(string inviteToken, bool allowIncomingConnection, bool allowTrafficRouting, bool allowPeerLocalNetworkAccess)
        {
            var result =  await SafeExecute(
                () => _meshnetDeviceRepository.AcceptInvite(inviteToken, allowIncomingConnection, allowTrafficRouting, allowPeerLocalNetworkAccess),
                "Failed to accept invite",
                MeshnetExceptionType.AcceptInviteFailed,
                () => _meshnetServiceRefresher.Refresh());

            if (result.Status == MeshnetReturnStatus.Success)
            {
                _notificationService.DeleteMeshnetInvitationNotification(inviteToken);
            }

            return result;
        }

        public async Task<MeshnetReturnStatus> CancelInvite(string inviteToken)
        {
            try
            {
                // A Failed status is thrown as a MeshnetException and caught below, so it is
                // logged and reported like any other exception and the caller receives Failed.
                return (await _meshnetDeviceRepository.CancelInvite(inviteToken)).ExecuteWithValidate(MeshnetExceptionType.CancelInviteFailed, "Failed to cancel invite.");
            }
            catch (Exception ex)
            {
                _log.Error("Failed to cancel invite.", ex);
                _crashReporting.SendException(new MeshnetException(MeshnetExceptionType.CancelInviteFailed, $"Failed to cancel invite: {ex}", ex));
                return MeshnetReturnStatus.Failed;
            }
        }

        public async Task<MeshnetReturnStatus> RejectInvite(string inviteToken)
        {
            try
            {
                var result = (await _meshnetDeviceRepository.RejectInvite(inviteToken)).ExecuteWithValidate(MeshnetExceptionType.RejectInviteFailed, "Failed to reject invite.");

                // Reached only when the reject did not fail, so the notification survives a failed
                // reject.
                _notificationService.DeleteMeshnetInvitationNotification(inviteToken);

                return result;
            }
            catch (Exception ex)
            {
                _log.Error("Failed to reject invite.", ex);
                _crashReporting.SendException(new MeshnetException(MeshnetExceptionType.RejectInviteFailed, $"Failed to reject invite: {ex}", ex));
                return MeshnetReturnStatus.Failed;
            }
        }

        /// <summary>
        /// Example: notifications carrying tokens "t1" and "t2" with received invites ["t1"] leave
        /// only the "t1" notification, and an empty array deletes every invitation notification
        /// that carries a token.
        /// </summary>
        public void SyncNotificationWithReceivedInvites(MeshnetInvitation[] receivedInvites)
        {
            var notifications = _notificationService.GetNotifications();
            var invitations = notifications.Where(notify => notify.InAppNotificationType == InAppNotificationEventType.MeshnetInvitation);

            foreach (var invitation in invitations)
            {
                // The token is read from the first action's parameters; a notification without an
                // AppNotification yields null and is skipped.
                var invitationToken = invitation.AppNotification?.Actions.First().Parameters;

                if (invitationToken == null)
                {
                    continue;
                }

                // This is a substring test: a notification is kept when its parameter string
                // contains any received invite's token, not only when the two are equal.
                var invitationExists = receivedInvites.FirstOrDefault(x => invitationToken.Contains(x.Token)) != null;

                if (!invitationExists)
                {
                    _notificationService.DeleteMeshnetInvitationNotification(invitationToken);
                }
            }
        }

        public async Task<IEnumerable<MeshnetInvitation>> GetSentInvites()
        {
            try
            {
                return await _meshnetDeviceRepository.GetSentInvites();
            }
            catch (Exception ex)
            {
                _log.Error("Failed to get sent Meshnet invites.", ex);
                _crashReporting.SendException(new MeshnetException(MeshnetExceptionType.GetSentInvitesFailed, $"Failed to get sent Meshnet invites: {ex}", ex));
                // To the caller a failure looks like an empty list; the error shows only in the
                // log and the crash report.
                return Array.Empty<MeshnetInvitation>();
            }
        }

        public async Task<IEnumerable<MeshnetInvitation>> GetReceivedInvites()
        {
            try
            {
                return await _meshnetDeviceRepository.GetReceivedInvites();
            }
            catch (Exception ex)
            {
                _log.Error("Failed to get received Meshnet invites.", ex);
                _crashReporting.SendException(new MeshnetException(MeshnetExceptionType.GetReceivedInvitesFailed, $"Failed to get received Meshnet invites: {ex}", ex));
                return Array.Empty<MeshnetInvitation>();
            }
        }

        /// <summary>
        /// Runs func and validates its status, then runs additionalFunc only if validation passed.
        /// An exception from either call becomes a Failed result carrying the exception message and
        /// the MeshnetException's error code, or 0 for other exceptions. Because a failed status is
        /// rethrown with the repository's error code, that code reaches the returned result.
        /// </summary>
        private async Task<MeshnetReturnStatusWithError> SafeExecute(Func<Task<MeshnetReturnStatusWithError>> func, string statusError, MeshnetExceptionType exceptionType, Func<Task> additionalFunc = null)
        {
            try
            {
                var acceptInviteReturnStatus =
                    (await func()).ExecuteWithValidate(exceptionType);

                if (additionalFunc != null)
                {
                    await additionalFunc();
                }

                return acceptInviteReturnStatus;
            }
            catch (Exception ex)
            {
                _log.Error($"{statusError}.", ex);
                _crashReporting.SendException(new MeshnetException(exceptionType, $"{statusError}: {ex}", ex));
                return new MeshnetReturnStatusWithError(ex.Message, MeshnetReturnStatus.Failed,
                    ex is MeshnetException meshnetEx ? meshnetEx.ErrorCode : 0);
            }
        }
    }
}
