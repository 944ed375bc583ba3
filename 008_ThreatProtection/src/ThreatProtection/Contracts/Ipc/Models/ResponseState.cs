/*
 * Two-state outcome, where Success is the default zero value.
 */
namespace ThreatProtection.Contracts.Ipc.Models
{
    public enum ResponseState
    {
        Success,
        Error
    }
}
