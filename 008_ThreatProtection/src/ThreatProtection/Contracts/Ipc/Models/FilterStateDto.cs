/*
 * None has the implicit value 0, so default(FilterStateDto) is None.
 */
namespace ThreatProtection.Contracts.Ipc.Models
{
    public enum FilterStateDto
    {
        None,
        Blocked,
        Allowed
    }
}
