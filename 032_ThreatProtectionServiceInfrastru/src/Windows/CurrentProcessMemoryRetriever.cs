/*
 * Supplies the retriever's value from the running process's PrivateMemorySize64.
 */
using System.Diagnostics;
using ThreatProtectionService.Infrastructure.Interfaces;

namespace ThreatProtectionService.Infrastructure.Windows
{
    public class CurrentProcessMemoryRetriever : ICurrentProcessMemoryRetriever
    {
        public long GetProcessPrivateMemorySize()
        {
            // The value is read before the using block disposes the Process object.
            using (Process process = Process.GetCurrentProcess())
            {
                return process.PrivateMemorySize64;
            }
        }
    }
}
