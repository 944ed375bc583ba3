/*
 * Payload-free signal to start an interactive update through the sandbox path; the type is marked
 * Obsolete.
 */
using System;

namespace LorbeRel.Core.Messages.Updates
{
    [Obsolete("Remove when updater service is fully operational and we no longer need sandbox fallback \\o/")]
    public sealed class StartInteractiveUpdateFromSandboxMessage
    {
        public StartInteractiveUpdateFromSandboxMessage()
        {
        }
    }
}
