/*
 * Handles two file-sharing events. SendFileMessage sends files to a meshnet device. It resolves
 * the device by IP, keeps only valid paths, checks them with IsValidCountAndDepth, optionally
 * moves to the history screen, and starts the transfer through the DalroFen service app. When a
 * transfer id comes back, an analytics event is published. OpenFileLocationEvent finds a
 * transferred file through its session and file node and reveals it. It falls back to the
 * Downloads folder when no specific file or path is known, and shows an error popup when the path
 * is missing on disk.
 */
namespace LorbeRel.Application.UIServices.Meshnet.FileShare
{
    using MediatR;
    using Microsoft.Extensions.Logging;
    using BrareVan.Communication.InProcess;
    using BrareVan.DalroFen.Common;
    using BrareVan.DalroFen.Entities.Sessions;
    using BrareVan.DalroFen.Utilities;
    using BrareVan.LorbeRel.Common.Extensions;
    using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
    using LorbeRel.Application.Localization.Extensions;
    using LorbeRel.Application.UIServices.Navigation;
    using LorbeRel.Application.UIServices.DalroFen;
    using LorbeRel.Application.ViewModels.FileSharing.Events;
    using LorbeRel.Application.ViewModels.FileSharing.Messages;
    using LorbeRel.Application.ViewModels.FileSharing.Utilities;
    using LorbeRel.Core.Enums;
    using LorbeRel.Core.Interfaces.Meshnet;
    using LorbeRel.Core.Interfaces.MessageBoxes;
    using LorbeRel.Core.Models.Notifications;
    using LorbeRel.Resources;
    using System;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Service for file sharing.
    /// </summary>
    public class FileSharingService :
        IEventHandler<SendFileMessage>,
        IEventHandler<OpenFileLocationEvent>
    {
        /// <summary>
        /// Starts the actual transfers; its SendFiles result decides whether analytics are
        /// published.
        /// </summary>
        private readonly IDalroFenServiceApp _dalroFenService;
        private readonly INavigator _navigator;
        private readonly IMeshnetDeviceRepository _deviceRepository;
        private readonly IMessageBoxesHandler _messageBoxesHandler;
        private readonly IEventFacade _eventFacade;
        private readonly ILogger<FileSharingService> _logger;
        /// <summary>
        /// Source of transfer sessions, looked up by transfer id when a file location is opened.
        /// </summary>
        private readonly ITransfersEntities _transfersEntities;

        /// <summary>
        /// Initializes a new instance of the <see cref="FileSharingService"/> class.
        /// </summary>
        /// <param name="dalroFenService">Instance of <see cref="IDalroFenServiceApp"/>.</param>
        /// <param name="navigator">Instance of <see cref="INavigator"/>.</param>
        /// <param name="deviceRepository">Instance of <see cref="IMeshnetDeviceRepository"/>.</param>
        /// <param name="messageBoxesHandler">Instance of <see cref="IMessageBoxesHandler"/>.</param>
        /// <param name="eventFacade">Instance of <see cref="IEventFacade"/>.</param>
        /// <param name="logger">Instance of logger.</param>
        /// <param name="transfersEntities">Instance of <see cref="ITransfersEntities"/>.</param>
        public FileSharingService(
            IDalroFenServiceApp dalroFenService,
            INavigator navigator,
            IMeshnetDeviceRepository deviceRepository,
            IMessageBoxesHandler messageBoxesHandler,
            IEventFacade eventFacade,
            ILogger<FileSharingService> logger,
            ITransfersEntities transfersEntities)
        {
            _dalroFenService = dalroFenService;
            _navigator = navigator;
            _deviceRepository = deviceRepository;
            _messageBoxesHandler = messageBoxesHandler;
            _eventFacade = eventFacade;
            _logger = logger;
            _transfersEntities = transfersEntities;
        }

        /// <summary>
        /// Passed to WhereIsValid as the callback for rejected paths, so each SendError is written
        /// to the log through ToErrorMessage.
        /// </summary>
        private void LogError(SendError error)
        {
            _logger.LogError(error.ToErrorMessage());
        }

        /// <inheritdoc/>
        public async Task Handle(SendFileMessage message, CancellationToken ct)
        {
            // The devices are read first (on a cold start the repository is filled from the mesh map
            // here); an unknown device IP ends the send without any message to the user.
            await _deviceRepository.GetDevices();
            var device = _deviceRepository.GetDeviceByIp(message.DeviceIp);

            if (device == null)
                return;

            // Invalid entries are dropped and reported through LogError. Materialising once into
            // an array lets the empty check, the count/depth check and SendFiles all use the same
            // filtered set.
            var validPaths = message.Files.WhereIsValid(LogError).ToArray();

            // If every path was rejected, nothing is sent and no popup is shown; only the log
            // entries remain.
            if (validPaths.Length == 0)
                return;

            // When the check fails, the user is moved to the file-sharing screen before the popup,
            // and no files are sent.
            if (!validPaths.IsValidCountAndDepth(limit: 0))
            {
                await _navigator.NavigateToFileSharing(ct);
                await ShowErrorPopup(
                    title: TranslationExtensions.GetEnumValue(TranslationKeys.FileDropOperationFailed),
                    text: TranslationExtensions.GetEnumValue(TranslationKeys.FilePositionNotSupported),
                    buttonText: TranslationExtensions.GetEnumValue(TranslationKeys.Ok));
                return;
            }

            // Unless the sender asked to stay put, the history screen is opened before the send
            // starts, not after.
            if (!message.StayOnInitiatedScreen)
            {
                await _navigator.NavigateToFileSharingHistory(ct);
            }

            // A null transfer id means no transfer started, so no analytics are published.
            var transferId =  await _dalroFenService.SendFiles(message.DeviceIp, validPaths);

            if (transferId != null)
            {
                // An analytics event carried by the message takes priority. Only when there is
                // none does a CLI send get the fixed file_send_button event. Other sources without
                // an event publish nothing.
                if (message.AnalyticsEvent != null)
                {
                    // The publish is not awaited; SafeIgnore is given the logger, so the send
                    // handler finishes without waiting for analytics.
                    _eventFacade.PublishAsync(new AnalyticsEvent(
                        message.AnalyticsEvent.AnalyticsItemType,
                        message.AnalyticsEvent.ItemName,
                        message.AnalyticsEvent.FromReference,
                        transferId), ct).SafeIgnore(_logger);
                }
                else if (message.Source == SendFileMessage.SourceType.Cli)
                {
                    _eventFacade.PublishAsync(new AnalyticsEvent(
                        UIAnalyticItemType.Button,
                        "file_send_button",
                        "user_outside_app",
                        transferId), ct).SafeIgnore(_logger);
                }
            }
        }

        /// <inheritdoc/>
        public async Task Handle(OpenFileLocationEvent e, CancellationToken cancellationToken)
        {
            // An unknown transfer id ends the handler with no feedback.
            var session = _transfersEntities.GetSession(e.TransferId);
            if (session == null)
            {
                return;
            }

            // With no file id, there is no single file to select, so the Downloads folder is
            // opened instead.
            if (e.FileId == null)
            {
                PathNavigator.ExploreToLocation(KnownFolders.DownloadsFolder);
                return;
            }

            // If the file id is not found in the session, nothing is opened.
            var fileNode = SessionUtilities.LocateFileInSession(session, e.FileId);
            if (fileNode == null)
            {
                return;
            }

            var filePath = fileNode.FullPath;
            // A file node without a path also falls back to the Downloads folder rather than
            // failing.
            if (string.IsNullOrEmpty(filePath))
            {
                PathNavigator.ExploreToLocation(KnownFolders.DownloadsFolder);
                return;
            }

            // The path is known but no longer exists on disk, so the user gets a "file not opened"
            // popup instead of a navigation.
            if (!DropFileUtilities.PathExists(filePath))
            {
                await ShowErrorPopup(
                    title: TranslationExtensions.GetEnumValue(TranslationKeys.FileNotOpened),
                    text: TranslationExtensions.GetEnumValue(TranslationKeys.FileNotExist),
                    buttonText: TranslationExtensions.GetEnumValue(TranslationKeys.Ok));
                return;
            }

            DropFileUtilities.NavigateAndSelectWhen(filePath);
        }

        private async Task ShowErrorPopup(string title, string text, string buttonText)
        {
            // Yielding first makes the dialog run as a continuation, not synchronously inside the
            // caller's current step.
            await Task.Yield();
            await _messageBoxesHandler.ShowOkDialog(title, text, buttonText);
        }
    }
}
