using System;

namespace Melranex.Communication.Ipc.Annotations
{
    /// <summary>
    /// Marks a class that serves its IPC interfaces over the process's server router.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class GrpcServiceAttribute : Attribute
    {
    }
}
