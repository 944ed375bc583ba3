/*
 * Carries sandbox update details to event handlers, with a writable InstallUpdate flag that a
 * handler can set for the raiser to read back.
 */
using System;

namespace LorbeRel.Application.Services.Updates.Models;

public class SandboxUpdateEventArgs : EventArgs
{
    public SandboxUpdateEventArgs(SandboxUpdateInfo updateInfo, bool installUpdate)
    {
        UpdateInfo = updateInfo;
        InstallUpdate = installUpdate;
    }

    public SandboxUpdateInfo UpdateInfo { get; }

    public bool InstallUpdate { get; set; }
}
