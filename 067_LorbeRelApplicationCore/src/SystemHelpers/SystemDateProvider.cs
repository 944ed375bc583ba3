/*
 * Supplies the current UTC time and the last boot time, which is now minus the system uptime in
 * milliseconds from GetTickCount64.
 */
using System;
using System.Runtime.InteropServices;

namespace LorbeRel.Application.Core.SystemHelpers
{
    public class SystemDateProvider : ISystemDateProvider
    {

        [DllImport("kernel32")]
        private extern static UInt64 GetTickCount64();

        public DateTime LastRebootTime()
        {
            return Now().Subtract(TimeSpan.FromMilliseconds(GetTickCount64()));
        }

        public DateTime Now()
        {
            return DateTime.UtcNow;
        }
    }
}
