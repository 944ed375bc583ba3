/*
 * Value-type record of an app with its version, description, fixed version, icon and integer
 * severity.
 */
namespace ThreatProtection.Contracts.Ipc.Models;

public struct VulnerableAppDto
{
    public string Name { get; set; }
    public string Version { get; set; }
    public string Description { get; set; }
    public string FixedVersion { get; set; }
    public string Icon { get; set; }
    public int Severity { get; set; }
}
