using System;

namespace LorbeRel.Core.Models.Resiliency
{
    /// <summary>
    /// EventArgs carrying a service status for standard .NET events. The constructor fixes the
    /// status, and it is read-only afterwards.
    /// </summary>
    public sealed class ServiceStatusChangedEventArgs : EventArgs
    {
        public ServiceStatusChangedEventArgs(ServiceStatus status)
        {
            Status = status;
        }

        public ServiceStatus Status { get; }
    }
}
