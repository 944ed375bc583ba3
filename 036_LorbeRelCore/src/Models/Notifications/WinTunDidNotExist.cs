/*
 * Sealed IEvent carrying the install result text, set once in the constructor and read-only.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications
{
    public sealed class WinTunDidNotExist : IEvent
    {
        public string InstallResult { get; }

        public WinTunDidNotExist(string installResult)
        {
            InstallResult = installResult;
        }
    }
}
