/*
 * Turns file-transfer sessions into notifications for the UI: action-center toasts for incoming
 * share requests, in-app previews when transfers finish, and on-demand lists of pending and
 * finished outgoing transfers grouped by peer device. Devices are matched to sessions by comparing
 * the device IP with the session's peer. Finished-transfer events for a peer are buffered in a
 * per-IP set until no outgoing transfer to that peer is still in progress. The buffered sessions
 * are then merged into a single preview, so several transfers to one device produce one
 * notification. Lookups that fail are logged, and an empty result is returned.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.DalroFen.Common;
using BrareVan.DalroFen.Core;
using BrareVan.DalroFen.Entities.Sessions;
using BrareVan.LorbeRel.Notifications.Contracts;
using BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.UIServices.DalroFen;
using LorbeRel.Application.ViewModels.FileSharing.Events;
using LorbeRel.Application.ViewModels.FileSharing.Models;
using LorbeRel.Core.Common;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Interfaces.ToastNotifications;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Infrastructure.Meshnet;
using LorbeRel.Resources;
using LorbeRel.Core.Models.ToastNotifications.Notifications;

namespace LorbeRel.Application.Handlers.Meshnet;

public class DalroFenNotificationHandler :
    IDalroFenNotificationHandler,
    IEventHandler<FileShareRequestedEvent>,
    IEventHandler<MeshnetAllowAlwaysAcceptFilesMessage>,
    IEventHandler<FileShareFinishedEvent>
{
    /// <summary>
    /// Maximum age in whole days, measured from a session's creation time, for a finished session
    /// to still appear in the finished list.
    /// </summary>
    private const int AgeOfNotificationsToRemove = 30;

    /// <summary>
    /// Keyed by peer IP; the inner dictionary is used as a concurrent set of finished sessions, and
    /// its byte values are always 0. Entries are filled by ShowFinishedTransferNotification and
    /// removed once a merged preview has been built.
    /// </summary>
    private readonly ConcurrentDictionary<string, ConcurrentDictionary<Session, byte>> _pendingDeviceSessions = new();
    private readonly IActionCenterNotificationManager _notificationManager;
    private readonly IEventFacade _eventFacade;
    private readonly ITransfersEntities _transfers;
    private readonly IMeshnetDeviceRepository _deviceRepository;
    private readonly IMeshnetServiceDevices _meshnetServiceDevices;
    private readonly ILogger<DalroFenNotificationHandler> _log;
    private readonly IDeepLinkOriginValidator _deepLinkOriginValidator;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;

    public DalroFenNotificationHandler(
        IEventFacade eventFacade,
        ITransfersEntities transfers,
        IMeshnetDeviceRepository deviceRepository,
        IMeshnetServiceDevices meshnetServiceDevices,
        IActionCenterNotificationManager notificationManager,
        IDeepLinkOriginValidator deepLinkOriginValidator,
        ILogger<DalroFenNotificationHandler> log,
        IOptionsMonitor<LorbeRelFeatureConfig> featureConfig)
    {
        _eventFacade = eventFacade;
        _transfers = transfers;
        _deviceRepository = deviceRepository;
        _meshnetServiceDevices = meshnetServiceDevices;
        _notificationManager = notificationManager;
        _deepLinkOriginValidator = deepLinkOriginValidator;
        _log = log;
        _featureConfig = featureConfig;
    }

    /// <summary>
    /// Builds one notification per pending outgoing session, newest first, with every file's size
    /// summed and the state mapped from the session root's single status.
    /// </summary>
    public async Task<DalroFenNotification[]> GetPendingTransferNotifications()
    {
        try
        {
            var devices = (await _deviceRepository.GetDevices(false)).ToArray();
            var sessions = _transfers.GetPendingSessionsByDirection(InOut.Outgoing);

            var notifications = new List<DalroFenNotification>();

            foreach (var session in sessions)
            {
                // Sessions whose peer IP matches no known device are skipped, so they never
                // produce a notification.
                var device = devices.FirstOrDefault(d => d.DeviceIp == session.Peer);
                if (device == null)
                {
                    continue;
                }

                var data = session
                    .GetFiles()
                    .Select(x => (x.Size, x.FileName, x.FullPath, x.Id))
                    .ToArray();

                DalroFenNotification notification = new(
                    session.SessionId,
                    device.MagicDns,
                    session.Peer,
                    data.Sum(x => x.Size),
                    data.Select(x => x.FileName).ToArray(),
                    data.Select(x => x.Id).ToArray(),
                    HasAnyHistory(device),
                    session.CreatedTime,
                    true,
                    false,
                    GetNotificationState(session.Root.State),
                    device.GetDeviceDisplayName());

                notifications.Add(notification);
            }

            // Sorting is by session creation time in descending order, so the most recent request
            // comes first.
            return notifications.OrderByDescending(n => n.Created).ToArray();
        }
        catch (Exception ex)
        {
            _log.LogError(ex, "Failed to get pending transfer notifications for DalroFen");
            return Array.Empty<DalroFenNotification>();
        }
    }

    /// <summary>
    /// Collects recent outgoing sessions and builds one merged notification per device IP. Every
    /// session included is then marked as shown.
    /// </summary>
    public async Task<DalroFenNotification[]> GetFinishedTransferNotifications()
    {
        try
        {
            var devices = await _deviceRepository.GetDevices(false);
            var devicesIps = new HashSet<string>(devices.Select(device => device.DeviceIp));
            // The current UTC time is captured once per predicate call, so each session's age is
            // measured against the moment it is tested.
            var sessions = _transfers.GetAllWhere(s => FilterFinishedSessions(s, devicesIps, DateTime.UtcNow));

            var notifications = new List<DalroFenNotification>();

            foreach (var ip in devicesIps)
            {
                var pairsWithSameIp = sessions.Where(p => p.Peer == ip).ToArray();
                var device = devices.FirstOrDefault(x => x.DeviceIp == ip);
                // A device with no qualifying sessions yields nothing, since BuildNotification
                // needs at least one session.
                if (pairsWithSameIp.Length == 0 || device == null)
                {
                    continue;
                }

                // The notification is built before its sessions are flagged below, so its
                // IsNotificationShown reflects whether they had already been shown before this
                // call.
                var notification = BuildNotification(device, pairsWithSameIp);

                notifications.Add(notification);

                foreach (var session in pairsWithSameIp)
                {
                    session.IsNotificationShown = true;
                }
            }

            // false sorts before true, so unseen notifications are listed first; within each
            // group, newer ones come first.
            return notifications.OrderBy(x => x.IsNotificationShown).ThenByDescending(s => s.Created).ToArray();
        }
        catch (Exception ex)
        {
            _log.LogError(ex, "Failed to get pending transfer notifications for DalroFen");
            return Array.Empty<DalroFenNotification>();
        }
    }

    /// <summary>
    /// Age uses TimeSpan.Days, which truncates. A session created 30 days and 23 hours ago has an
    /// age of 30 and is kept; one created exactly 31 days ago has an age of 31 and is dropped.
    /// </summary>
    public static bool FilterFinishedSessions(Session session, HashSet<string> devicesIps, DateTime timeNow)
    {
        var currentAge = (timeNow - session.CreatedTime).Days;

        return session.Direction == InOut.Outgoing &&
           devicesIps.Contains(session.Peer) &&
           currentAge <= AgeOfNotificationsToRemove &&
           session.Root.State is SessionNodeStatus.Finished or SessionNodeStatus.InProgress or
                SessionNodeStatus.Incomplete or SessionNodeStatus.PendingOutRejectSend;
    }

    /// <summary>
    /// Grants the always-accept-files permission to the device with the message's IP. If no device
    /// has that IP, it does nothing.
    /// </summary>
    public Task Handle(MeshnetAllowAlwaysAcceptFilesMessage message, CancellationToken ct)
    {
        var device = _deviceRepository.GetDeviceByIp(message.DeviceIp);
        if (device != null)
        {
            _meshnetServiceDevices.PermissionAlwaysAcceptFiles(device, true);
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Peer-initiated endings stop here. For success or rejection, the pending request preview and
    /// the toast keyed by the transfer id are cleared before any finished preview is shown.
    /// </summary>
    public async Task Handle(FileShareFinishedEvent notificationEvent, CancellationToken ct)
    {
        if (notificationEvent.Session is null ||
            notificationEvent.TransferFinished.Reason is TransferFinishedEventReason.ByPeer)
        {
            return;
        }

        if (notificationEvent.TransferFinished.Reason is TransferFinishedEventReason.Success or TransferFinishedEventReason.Rejected)
        {
            // This string must match the messageId passed to ShowNotification when the request
            // toast was raised, which is notification.Transfer.ToString().
            var notificationId = notificationEvent.TransferFinished.TransferId.ToString();
            await _eventFacade.PublishAsync(new InAppNotificationPreviewClearMessage(notificationId), ct);
            _notificationManager.RemoveNotification(notificationId);
        }

        await ShowFinishedTransferNotification(
                notificationEvent.Session,
                notificationEvent.TransferFinished.Reason,
                ct);
    }

    /// <summary>
    /// Publishes an in-app preview for the incoming session, then raises an action-center toast
    /// with accept and deny actions. Any exception is logged and ends the handler.
    /// </summary>
    public async Task Handle(FileShareRequestedEvent notificationEvent, CancellationToken ct)
    {
        try
        {
            var device = _deviceRepository.GetDeviceByIp(notificationEvent.TransferSession.Peer);
            if (device == null)
            {
                return;
            }

            // The collection literal wraps the single requested session, so the notification
            // covers only this transfer's files.
            var notification = BuildNotification(device, [notificationEvent.TransferSession]);

            await _eventFacade.PublishAsync(new DalroFenInAppNotificationPreviewRequestedMessage(notification), ct);

            string fileNameMessage;
            string acceptButtonText;
            string notificationTranslation;
            string arguments;

            // With several files the accept action targets the whole device by IP and display
            // name. With one file it targets that file's id and the transfer id.
            if (notification.FilesNames.Length > 1)
            {
                fileNameMessage = TranslationKeys.NotificationsFileCountGeneric.GetEnumValue();
                acceptButtonText =
                    TranslationKeys.NotificationsFileTransferRequestAcceptFileMultipleButtonText.GetEnumValue();
                arguments =
                    $"?deviceIp={notification.DeviceIp}&deviceDisplayName={notification.DeviceDisplayName}";
                notificationTranslation = TranslationKeys.NotificationsFileTransferRequestMultipleMessage.GetEnumValue();
            }
            else
            {
                // If the file list is empty, this index throws. The catch below logs the
                // exception, but the in-app preview has already been published by that point.
                fileNameMessage = notification.FilesNames[0];
                acceptButtonText =
                    TranslationKeys.NotificationsFileTransferRequestAcceptFileButtonText.GetEnumValue();
                arguments =
                    $"?fileName={notification.FilesIds.FirstOrDefault()}&transferId={notification.Transfer}";
                notificationTranslation = TranslationKeys.NotificationsFileTransferRequestSingleMessage.GetEnumValue();
            }

            // Binary sizing is used, so a 1,048,576-byte total is formatted as 1 binary megabyte.
            var fileSizeMessage = ByteCountToFileSizeConverter.FormatFileSize(notification.Size, SizeType.Binary);

            // The feature flag is read on each event through IOptionsMonitor, so a configuration
            // change takes effect without a restart.
            if (_featureConfig.CurrentValue.DeeplinkOriginValidationEnabled)
            {
                // When the flag is on, the accept action carries whatever AddSignature returns for
                // the arguments instead of the raw query string. The cancel action is built the
                // same way in both branches.
                var signature = await _deepLinkOriginValidator.AddSignature(arguments);

                ShowNotification(
                    TranslationKeys.NotificationsFileTransferRequestTitle.GetEnumValue(),
                    $"{notification.DeviceDisplayName} {notificationTranslation}" +
                    Environment.NewLine + fileNameMessage +
                    Environment.NewLine + fileSizeMessage,
                    acceptButtonText,
                    "meshnet_accept_file_transfer" + signature,
                    "meshnet_cancel_file_transfer" +
                    $"?&transferId={notification.Transfer}",
                    notification.Transfer.ToString());
            }
            else
            {
                ShowNotification(
                    TranslationKeys.NotificationsFileTransferRequestTitle.GetEnumValue(),
                    $"{notification.DeviceDisplayName} {notificationTranslation}" +
                    Environment.NewLine + fileNameMessage +
                    Environment.NewLine + fileSizeMessage,
                    acceptButtonText,
                    "meshnet_accept_file_transfer" + arguments,
                    "meshnet_cancel_file_transfer" +
                    $"?&transferId={notification.Transfer}",
                    notification.Transfer.ToString());
            }
        }
        catch (Exception ex)
        {
            _log.LogError(ex, "Failed to populate notification for DalroFen");
        }
    }

    /// <summary>
    /// Always true for devices that auto-accept files. Otherwise it is true when the peer has more
    /// than one session awaiting permission or any session in another state. A peer whose only
    /// session is a single PendingInAskPerm one, or which has no sessions at all, gives false.
    /// </summary>
    private bool HasAnyHistory(MeshnetDevice device)
    {
        var peerSessions = _transfers.GetPeerSessions(device.DeviceIp);

        if (!device.AlwaysAcceptFiles)
        {
            var pendingSessionsCount = peerSessions.Count(x =>
                x.Root.State is SessionNodeStatus.PendingInAskPerm);

            if (pendingSessionsCount > 1)
            {
                return true;
            }
            return peerSessions.Any(x => x.Root.State is not SessionNodeStatus.PendingInAskPerm);
        }

        return true;
    }

    /// <summary>
    /// Merges one or more sessions with the same peer into a single notification. Id, peer and time
    /// come from the newest session, and the files come from all of them. The array must not be
    /// empty, because First throws otherwise.
    /// </summary>
    private DalroFenNotification BuildNotification(MeshnetDevice device, Session[] sessions)
    {
        var lastSession = sessions.OrderByDescending(s => s.CreatedTime).First();
        var stateResult = GetNotificationState(sessions);
        var notificationData = sessions
            .SelectMany(x => x.GetFiles())
            .ToArray();

        // While the merged state is still in progress, canceled and rejected files are left out of
        // the name list, the id list and the size total.
        if (stateResult == DalroFenInAppNotificationState.InProgress)
        {
            notificationData = notificationData.Where(x =>
                x.State != SessionNodeStatus.Canceled && x.State != SessionNodeStatus.Rejected).ToArray();
        }

        return new(
            lastSession.SessionId,
            device.MagicDns,
            lastSession.Peer,
            notificationData.Sum(x => x.Size),
            notificationData.Select(x => x.FileName).ToArray(),
            notificationData.Select(x => x.Id).ToArray(),
            HasAnyHistory(device),
            lastSession.CreatedTime,
            lastSession.Root.State == SessionNodeStatus.PendingInAskPerm,
            sessions.All(x => x.IsNotificationShown),
            stateResult,
            device.GetDeviceDisplayName());
    }

    /// <summary>
    /// Queues an action-center toast without awaiting the returned task. Clicking the body opens
    /// transfer history through a compressed deeplink argument, and the two buttons carry the
    /// accept and cancel arguments.
    /// </summary>
    private void ShowNotification(
        string title,
        string content,
        string acceptButtonText,
        string acceptNotificationArg,
        string cancelNotificationArg,
        string messageId)
    {
        _notificationManager.ShowNotificationAsync(new Notification
        {
            Title = title,
            Content = content,
            MessageId = messageId,
            DefaultActionArguments = new NotificationActionArgs(
                messageId,
                new Dictionary<string, string>()
                {
                    { Consts.DeeplinkOpenDeeplink, "lorberel://meshnet_show_file_transfer_history" }
                }).CompressObject(),
            Actions = new[]
            {
                new NotificationAction(acceptButtonText, acceptNotificationArg, true),
                new NotificationAction(
                    TranslationKeys.NotificationsFileTransferRequestDenyFileButtonText.GetEnumValue(),
                    cancelNotificationArg,
                    true)
            },
        });
    }

    /// <summary>
    /// The pattern binds as root-state check AND (reason is one of four values). Only outgoing
    /// sessions that were not canceled or rejected qualify.
    /// </summary>
    private bool ShouldNotificationBeShown(Session session, TransferFinishedEventReason reason)
    {
        var notificationStatus =
            session.Root.State is not (SessionNodeStatus.Canceled or SessionNodeStatus.Rejected) &&
            reason is TransferFinishedEventReason.Success or TransferFinishedEventReason.Rejected or TransferFinishedEventReason.ByPeer or TransferFinishedEventReason.ByPeerLegacy;

        return notificationStatus && session.Direction == InOut.Outgoing;
    }

    /// <summary>
    /// Sessions that are all finished or reject-sent give Success. Otherwise, any finished,
    /// incomplete or reject-sent session gives Finished. For example, one Finished and one
    /// InProgress session give Finished. An empty array gives Success because All is true for no
    /// elements.
    /// </summary>
    private DalroFenInAppNotificationState GetNotificationState(Session[] sessions)
    {
        if (sessions.All(s => s.Root.State is SessionNodeStatus.Finished or SessionNodeStatus.PendingOutRejectSend))
        {
            return DalroFenInAppNotificationState.Success;
        }

        if (sessions.Any(s =>
                s.Root.State is SessionNodeStatus.Finished or SessionNodeStatus.Incomplete or SessionNodeStatus.PendingOutRejectSend))
        {
            return DalroFenInAppNotificationState.Finished;
        }

        return DalroFenInAppNotificationState.InProgress;
    }

    /// <summary>
    /// Maps a single root status. Any status not listed, including pending ones, falls through to
    /// Success.
    /// </summary>
    private static DalroFenInAppNotificationState GetNotificationState(SessionNodeStatus sessionStatus)
    {
        return sessionStatus switch
        {
            SessionNodeStatus.Finished => DalroFenInAppNotificationState.Success,
            SessionNodeStatus.InProgress => DalroFenInAppNotificationState.InProgress,
            SessionNodeStatus.PendingOutRejectSend => DalroFenInAppNotificationState.Success,
            SessionNodeStatus.Incomplete => DalroFenInAppNotificationState.Finished,
            _=> DalroFenInAppNotificationState.Success
        };
    }

    /// <summary>
    /// Buffers the session under its peer IP, then publishes one merged preview only once no
    /// outgoing transfer to that peer is still in progress.
    /// </summary>
    private async Task ShowFinishedTransferNotification(
        Session notificationSession,
        TransferFinishedEventReason reason,
        CancellationToken ct)
    {
        try
        {
            if (!ShouldNotificationBeShown(notificationSession, reason))
            {
                return;
            }

            var deviceIp = notificationSession.Peer;

            // A new IP gets a set seeded with this session, and a known IP has it added. Adding
            // the same session twice leaves a single entry.
            _pendingDeviceSessions.AddOrUpdate(deviceIp, _ => new ConcurrentDictionary<Session, byte>(
            [
                new KeyValuePair<Session, byte>(notificationSession, 0)
            ]), (_, bag) =>
            {
                bag.TryAdd(notificationSession, 0);
                return bag;
            });

            // While another outgoing transfer to this peer is still running, the buffered set is
            // kept. A later finished event for that peer will include these sessions in its
            // preview.
            if (_transfers.GetAllWhere(session => session is { Root.State: SessionNodeStatus.PendingOutInProgress
            , Direction: InOut.Outgoing} && session.Peer == deviceIp).Count > 0)
            {
                return;
            }

            var device = _deviceRepository.GetDeviceByIp(deviceIp);
            // If the device is unknown, the buffered sessions stay in the dictionary and are not
            // removed.
            if (device == null || !_pendingDeviceSessions.TryGetValue(deviceIp, out var sessionsBag))
            {
                return;
            }

            var notification = BuildNotification(device, [.. sessionsBag.Keys]);

            // The entry is removed only after the notification has been built, so the next
            // finished event for this peer starts a new set.
            _pendingDeviceSessions.TryRemove(deviceIp, out _);

            await _eventFacade.PublishAsync(
                new DalroFenInAppNotificationPreviewRequestedMessage(notification),
                ct);
        }
        catch (Exception ex)
        {
            _log.LogError(ex, "Failed to show DalroFen transfer finished");
        }
    }
}
