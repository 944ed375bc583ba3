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

        /// <summary>
        /// Path of the downloaded installer; empty when the sender gave none.
        /// </summary>
        public string UpdateFilePath { get; }

        public UpdateDownloaded(int installAction)
            : this(installAction, string.Empty)
        {
        }

        public UpdateDownloaded(int installAction, string updateFilePath)
        {
            InstallAction = installAction;
            UpdateFilePath = updateFilePath;
        }
    }
}
