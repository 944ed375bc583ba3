using System;
using System.IO;

namespace LorbeRel.Service;

/// <summary>
/// Where the service's own programs are: the service executable and the OpenVPN executable
/// installed beside it, and the host OpenVPN's management interface listens on.
/// </summary>
public static class AppConfig
{
    /// <summary>
    /// The OpenVPN management interface is local to the machine.
    /// </summary>
    public const string OpenVpnManagementHost = "127.0.0.1";

    public static string LorbeRelServiceExecutablePath => Environment.ProcessPath;

    public static string OpenVpnExecutablePath => Path.Combine(AppContext.BaseDirectory, "openvpn", "openvpn.exe");
}
