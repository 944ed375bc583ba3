using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Updates
{
    public sealed class UpdateDownloaded : IEvent, INotification
    {
        /// <summary>
        /// The install action is a raw int code.
        /// </summary>
        public int InstallAction { get; }

        public UpdateDownloaded(int installAction)
        {
            InstallAction = installAction;
        }
    }
}
