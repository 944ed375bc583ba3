/*
 * MediatR notification event carrying one flag, InstallSuccess, which is fixed at construction for
 * handlers to read.
 */
using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Updates
{
    public sealed class SystemRebootRequiredByUpdaterReminder : IEvent, INotification
    {
        public bool InstallSuccess { get; }

        public SystemRebootRequiredByUpdaterReminder(bool installSuccess)
        {
            InstallSuccess = installSuccess;
        }
    }
}
