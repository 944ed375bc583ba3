using System;
using Melranex.Communication.Ipc.Core.Abstract;

namespace Melranex.Communication.UpdateService.Data.Json;

/// <summary>
/// Get latest available version response data message
/// </summary>
public class GetLatestReleaseResponse : JsonMessage
{
    /// <summary>
    /// Latest available release version
    /// </summary>
    public Version Version { get; set; }

    /// <summary>
    /// Latest available release title
    /// </summary>
    public string Title { get; set; }

    /// <summary>
    /// Latest available release description
    /// </summary>
    public string Description { get; set; }
}
