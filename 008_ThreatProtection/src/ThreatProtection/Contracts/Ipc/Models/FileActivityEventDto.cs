/*
 * Value-type pair of an activity type and a name.
 */
namespace ThreatProtection.Contracts.Ipc.Models;

public struct FileActivityEventDto
{
    public FileActivityTypeDto FileActivityType { get; set; }
    public string Name { get; set; }
}
