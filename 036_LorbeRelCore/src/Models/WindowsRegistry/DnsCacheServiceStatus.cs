/*
 * Gives the DNS cache service states the explicit values 0, 2 and 4.
 */
namespace LorbeRel.Core.Models.WindowsRegistry
{
    public enum DnsCacheServiceStatus
    {
        Unknown = 0,
        Enabled = 2,
        Disabled = 4,
    }
}
