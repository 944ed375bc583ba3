/*
 * Event carrying the target version and the update executable's path. Both are set once in the
 * constructor and are read-only afterwards.
 */
using BrareVan.Communication.InProcess;
using IBaseEvent = LorbeRel.Core.Interfaces.Messaging.IBaseEvent;

namespace LorbeRel.Core.Models.Updates
{
    public sealed class AppShutdownRequestedForUpdate : IBaseEvent
    {
        public AppShutdownRequestedForUpdate(string version, string updateExePath)
        {
            Version = version;
            UpdateExePath = updateExePath;
        }

        public string Version { get; }

        public string UpdateExePath { get; }
    }
}
