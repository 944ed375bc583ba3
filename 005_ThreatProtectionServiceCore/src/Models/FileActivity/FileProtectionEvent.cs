using ThreatProtection.Contracts.Ipc.Models;

namespace ThreatProtectionService.Core.Models.FileActivity;

/// <summary>
/// One file activity of file protection: what happened and to which file.
/// </summary>
public class FileProtectionEvent
{
    public FileActivityTypeDto FileActivityType { get; set; }
    public string Name { get; set; }
}
