/*
 * An immutable event that pairs an install success flag with an exit code, both fixed at
 * construction; it implements the messaging IBaseEvent alias.
 */
using BrareVan.Communication.InProcess;
using IBaseEvent = LorbeRel.Core.Interfaces.Messaging.IBaseEvent;

namespace LorbeRel.Core.Models.Updates;

public sealed class SystemRebootRequiredByUpdater : IBaseEvent
{
    public bool InstallSuccess { get; }
    public int ExitCode { get; }
    public SystemRebootRequiredByUpdater(bool installSuccess, int exitCode)
    {
        InstallSuccess = installSuccess;
        ExitCode = exitCode;
    }
}
