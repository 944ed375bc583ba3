/*
 * MediatR notification carrying a target device IP, a list of file strings, a start source, an
 * optional analytics event and two flags, all set once by the constructor and read-only
 * afterwards.
 */
using MediatR;
using BrareVan.DalroFen.Entities.Sessions;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Application.ViewModels.Meshnet.Messages.FileSharing;

public record struct SendFileMessage : IBaseEvent, INotification
{
    /// <summary>
    /// As a struct, default(SendFileMessage) skips this constructor, leaving DeviceIp and Files
    /// null and both flags false.
    /// </summary>
    public SendFileMessage(
        string deviceIp,
        string[] files,
        StartSource source = default,
        AnalyticsEvent analyticsEvent = null,
        bool stayOnInitiatedScreen = false,
        bool IsFolder = false)
    {
        DeviceIp = deviceIp;
        Files = files;
        StartSource = source;
        AnalyticsEvent = analyticsEvent;
        StayOnInitiatedScreen = stayOnInitiatedScreen;
        // The parameter IsFolder shadows the property, so "this." is required; without it the
        // value would be assigned back to the parameter.
        this.IsFolder = IsFolder;
    }

    public StartSource StartSource { get; }

    public AnalyticsEvent AnalyticsEvent { get; }

    public string DeviceIp { get; }

    public string[] Files { get; }

    public bool StayOnInitiatedScreen { get; }

    public bool IsFolder { get; }
}
