/*
 * Interactive notification variant that also carries an image address and card type, reports
 * whether the image is an SVG, and sends remote-image failures to the logger as warnings before
 * running the base click handling.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Core.Models.Braze;
using LorbeRel.Core.Models.InAppNotifications;

namespace LorbeRel.Application.ViewModels.InAppNotifications.Models;

public class BrazeInAppNotification(
    IEventFacade eventFacade,
    InAppNotificationData notificationData,
    ILogger<InteractiveInAppNotification> logger)
    : InteractiveInAppNotification(eventFacade, notificationData, logger)
{
    private readonly Func<Task>? _onClick;
    private readonly ILogger<InteractiveInAppNotification> _logger = logger;

    public Uri? ImageUrl { get; }

    public BrazeCardType BrazeCardType { get; }

    /// <summary>
    /// Only the extension of the URI's path is checked, case-insensitively, so a path ending in
    /// .SVG counts even when a query string follows it.
    /// </summary>
    public bool IsImageSvg =>
        ImageUrl is not null &&
        Path.GetExtension(ImageUrl.AbsolutePath)!.Equals(".svg",
            StringComparison.OrdinalIgnoreCase);

    public Action<string> Log { get; } =
        message => logger.LogWarning("RemoteImage failure: {Details}", message);

    public override Task ExecuteNotificationAction(LorbeRel.Core.Models.InAppNotifications.InAppInteractiveNotificationClickedSource type)
    {
        // Any click callback is started without being awaited here; the base publish runs right
        // after it.
        _onClick?.Invoke().SafeIgnore(_logger);
        return base.ExecuteNotificationAction(type);
    }
}
