using System;

namespace Melranex.Common.Classes
{
    /// <summary>
    /// Carries the update loop's exit code (-1 terminated, -2 error, -3 bad signature, 200 done,
    /// else the installer's).
    /// </summary>
    public class UpdateManagerFinishedEventArgs : EventArgs
    {
        public UpdateManagerFinishedEventArgs(int exitCode)
        {
            ExitCode = exitCode;
        }

        public int ExitCode { get; }
    }
}
