/*
 * Notification that carries the name of a pipe linked to a web protection failure.
 */
using MediatR;

namespace LorbeRel.Infrastructure.Vpn
{
    public class WebProtectionFailedNotification : INotification
    {
        public string PipeName { get; }

        public WebProtectionFailedNotification(string pipeName)
        {
            PipeName = pipeName;
        }
    }
}
