/*
 * MediatR notification event carrying a download action code and a version string; the action is
 * fixed, but the version can be reassigned after construction.
 */
using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Updates
{
    public sealed class UpdateFound : IEvent, INotification
    {
        public int DownloadAction { get; }

        public string Version { get; set; }

        public UpdateFound(int downloadAction, string version)
        {
            DownloadAction = downloadAction;
            Version = version;
        }
    }
}
