/*
 * Holds a single flag, DeepScanEnabled, which is false unless set.
 */
namespace ThreatProtectionService.Core.Models.FileActivity;

public class FileProtectionSettings
{
    public bool DeepScanEnabled { get; set; }
}
