using System;
using Melranex.Communication.Grpc;
using Melranex.Communication.Ipc.Core.Abstract;

namespace Melranex.Communication.UpdateService.Data.Json;

/// <summary>
/// Data container for exchanging service capabilities, mirrors the one from proto file
/// </summary>
public class ServiceCapabilitiesMessage: JsonMessage
{
    /// <summary>
    /// version of service capabilities protocol
    /// </summary>
    public Version? Version { get; private set; }

    /// <summary>
    /// are interactive updates supported by the service. 
    /// </summary>
    public bool InteractiveUpdate { get; private set; }

    /// <summary>
    /// are background updates supported.
    /// Client will have an option to download at the background while asking user for permission to install
    /// separately
    /// </summary>
    public bool BackgroundUpdate { get; private set; }

    /// <summary>
    /// are silent updates supported.
    /// Client will not be notified about new updates until they are fully installed
    /// </summary>
    public bool SilentUpdate { get; private set; }

    /// <summary>
    /// are updates postponing supported.
    /// Client will have an option not to install the update immediately even if it is supported,
    /// but instead install it with next reboot.
    /// </summary>
    public bool PostponeTillReboot { get; private set; }

    /// <summary>
    /// converts the Gprc message to Json form
    /// </summary>
    /// <param name="response">Gprc message to be converted</param>
    /// <returns>The converted Json message representation</returns>
    public static ServiceCapabilitiesMessage FromCapabilitiesResponse(ServiceCapabilitiesResponse response)
    {
        return new ServiceCapabilitiesMessage
        {
            Version = !string.IsNullOrEmpty(response?.Version) ? new Version(response.Version) : null,
            InteractiveUpdate = response?.InteractiveUpdate ?? false,
            BackgroundUpdate = response?.BackgroundUpdate ?? false,
            SilentUpdate = response?.SilentUpdate ?? false,
            PostponeTillReboot = response?.PostponeTillReboot ?? false,
        };
    }
}
