/*
 * View model for a file-transfer notification whose transfer has ended, successfully or not. The
 * constructor copies the notification state, then builds a two-part header from that state and
 * from whether one file or several were shared; the parts are stored once and raise change
 * notifications only when their text changes. OpenFileLocation and Review each log a user-journey
 * event, perform their action, and then publish CloseInAppNotificationPopup, so the popup closes
 * only after the action's publish or navigation has completed.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using LorbeRel.Application.UIServices.Navigation;
using LorbeRel.Application.ViewModels.FileSharing.Events;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Messages.Header;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Resources;
using LorbeRel.Application.Localization.Extensions;

namespace LorbeRel.Application.ViewModels.InAppNotifications.Models;

public class DalroFenInAppNotificationFinished : DalroFenInAppNotificationBase
{
    private readonly IEventFacade _eventFacade;
    private readonly INavigator _navigator;
    private readonly ILogger<DalroFenInAppNotificationFinished> _logger;
    private string _beginningOfNotificationHeader;
    private string _endingOfNotificationHeader;

    public DalroFenInAppNotificationFinished(
        IEventFacade eventFacade,
        INavigator navigator,
        DalroFenNotification notificationData,
        ILogger<DalroFenInAppNotificationFinished> logger)
        : base(notificationData)
    {
        _eventFacade = eventFacade;
        _navigator = navigator;
        _logger = logger;
        NotificationData = notificationData;
        IsNotificationShown = notificationData.IsNotificationShown;
        // NotificationState has to be assigned before the header helpers run, since both read it
        // to choose their text.
        NotificationState = notificationData.NotificationState;
        BeginningOfNotificationHeader = GetBeginningOfHeader();
        EndingOfNotificationHeader = GetEndOfHeader();
    }

    public DalroFenInAppNotificationState NotificationState { get; }

    public string BeginningOfNotificationHeader
    {
        get => _beginningOfNotificationHeader;
        set
        {
            // Ordinal comparison skips a redundant notification when the same text is assigned
            // again.
            if (string.Equals(_beginningOfNotificationHeader, value, StringComparison.Ordinal))
            {
                return;
            }

            _beginningOfNotificationHeader = value;
            NotifyOfPropertyChange(nameof(BeginningOfNotificationHeader));
        }
    }

    public string EndingOfNotificationHeader
    {
        get => _endingOfNotificationHeader;
        set
        {
            if (string.Equals(_endingOfNotificationHeader, value, StringComparison.Ordinal))
            {
                return;
            }

            _endingOfNotificationHeader = value;
            NotifyOfPropertyChange(nameof(EndingOfNotificationHeader));
        }
    }

    public async Task OpenFileLocation()
    {
        _logger.LogUserJourneyEvent("DalroFenFileShareCompletedOpenFileLocationClicked");

        // The transfer id and the file id, null when several files were shared, are both handed to
        // the OpenFileLocationEvent handler.
        await _eventFacade.PublishAsync(new OpenFileLocationEvent(TransferId, FileId));
        await _eventFacade.PublishAsync(new CloseInAppNotificationPopup());
    }

    public async Task Review()
    {
        _logger.LogUserJourneyEvent("DalroFenFileShareCompletedReviewClicked");

        // Passes the parameter's default value, then closes the popup once navigation has
        // finished.
        await _navigator.NavigateToFileSharingHistory(default);
        await _eventFacade.PublishAsync(new CloseInAppNotificationPopup());
    }

    private string GetBeginningOfHeader()
    {
        // Failed and accept-failed transfers get the same opening text whatever the file count;
        // any other state picks the single-file or folder text by whether FileId is set.
        switch (NotificationState)
        {
            case DalroFenInAppNotificationState.AcceptFailed:
            case DalroFenInAppNotificationState.Failure:
                return TranslationKeys.DalroFenFilesSharingCompletedWonders.GetEnumValue();
            default:
                return FileId is not null
                    ? TranslationKeys.DalroFenFilesSharingCompleted.GetEnumValue()!
                    : TranslationKeys.DalroFenFolderSharingCompleted.GetEnumValue();
        }
    }

    private string GetEndOfHeader()
    {
        // Only the two failure states add an ending; for any other state, such as a completed
        // transfer, the ending is an empty string.
        return NotificationState switch
        {
            DalroFenInAppNotificationState.AcceptFailed =>
                TranslationKeys.DalroFenFilesSharingCompleteAcceptFailedEnding.GetEnumValue(),
            DalroFenInAppNotificationState.Failure => TranslationKeys.DalroFenFilesSharingCompleteFailedEnding
                .GetEnumValue(),
            _ => string.Empty
        };
    }
}
