/*
 * Declares a single update check against a channel named by the caller.
 */
namespace LorbeRel.Core.Interfaces.Updates
{
    public interface ISandboxUpdater
    {
      void CheckForUpdates(string channelToCheck);
    }
}
