/*
 * An in-process event asking for the listed files to be sent to the device at DeviceIp.
 */
using LorbeRel.Core.Models.Notifications;
using BrareVan.Communication.InProcess;

namespace LorbeRel.Application.ViewModels.FileSharing.Messages;

public readonly struct SendFileMessage(
        string deviceIp,
        string[] files,
        SendFileMessage.SourceType source = SendFileMessage.SourceType.Application,
        AnalyticsEvent analyticsEvent = null!,
        bool stayOnInitiatedScreen = false) : IBaseEvent
{
    public enum SourceType
    {
        Application = 0,
        /// <summary>
        /// Used for Command Line Interface
        /// </summary>
        Cli = 1,
    }

    /// <summary>
    /// Application unless the sender marks the request as coming from the command line.
    /// </summary>
    public SourceType Source { get; } = source;

    /// <summary>
    /// Null when the sender passed no analytics event, because the constructor default is null.
    /// </summary>
    public AnalyticsEvent? AnalyticsEvent { get; } = analyticsEvent;

    public string DeviceIp { get; } = deviceIp;

    public string[] Files { get; } = files;

    public bool StayOnInitiatedScreen { get; } = stayOnInitiatedScreen;
}
