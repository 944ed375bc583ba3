/*
 * An immutable record of one process check, holding its ID, path, verdict and the time it was
 * made, with a one-line rendering for logs.
 */
using System;

namespace Liberation.OS.InstalledProducts
{
    internal class ProcessCacheState
    {
        public ProcessCacheState(int pid, string path, bool isValidated, DateTime timeOfAccess)
        {
            Pid = pid;
            Path = path;
            IsValidated = isValidated;
            TimeOfAccess = timeOfAccess;
        }

        public int Pid { get; }
        public string Path { get; }
        public bool IsValidated { get; }
        public DateTime TimeOfAccess { get; }

        /// <summary>
        /// The "u" format prints a sortable date-time ending in Z without converting the value,
        /// which matches ProcessCache passing DateTime.UtcNow.
        /// </summary>
        public override string ToString() => $"PID:{Pid}, Path:{Path}, IsValidated:{IsValidated}, TimeOfAccess:{TimeOfAccess:u}";
    }
}
