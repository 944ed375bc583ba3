/*
 * Returns one line holding the running entry assembly's version, ending in a carriage return and
 * line feed.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Liberation.Configuration;

namespace Liberation.Diagnostics.Diagnostics
{
    public class InstallatedAppVersion : IDiagnostics
    {
        public async Task<IEnumerable<string>> Output()
        {
            return new[] { $"App version: {SandboxAssembliesCache.EntryAssemblyVersionObject()}\r\n" };
        }
    }
}
