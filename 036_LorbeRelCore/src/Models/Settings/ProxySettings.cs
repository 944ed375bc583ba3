/*
 * Mutable proxy settings; Enabled is false and the strings are null until set.
 */
namespace LorbeRel.Core.Models.Settings;

public class ProxySettings
{
    public bool Enabled { get; set; }
    public string Host { get; set; }
    public string UserSecurityId { get; set; }
}
