/*
 * Holds a custom DNS on/off switch and a host list that is empty by default.
 */
namespace LorbeRel.Core.Models.Settings;

public class CustomDnsConfig
{
    public const string SectionKey = "CustomDns";

    public bool IsEnabled { get; set; }

    public string[] Hosts { get; set; } = Array.Empty<string>();
}
