/*
 * Notification that carries the name of a pipe whose start failed.
 */
using MediatR;

namespace LorbeRel.Infrastructure.Vpn
{
    public class TPStartFailedNotification : INotification
    {
        public string PipeName { get; }

        public TPStartFailedNotification(string pipeName)
        {
            PipeName = pipeName;
        }
    }
}
