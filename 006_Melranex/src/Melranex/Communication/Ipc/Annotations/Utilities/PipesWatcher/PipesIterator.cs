using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Melranex.Communication.Ipc.Annotations.Utilities.PipesWatcher
{
    /// <summary>
    /// Lists the server pipes of this machine. On Windows they are the entries of \\.\pipe\; on
    /// Unix .NET makes each named pipe a socket file "CoreFxPipe_&lt;name&gt;" in the temp folder.
    /// </summary>
    public static class PipesIterator
    {
        private const string UnixPipePrefix = "CoreFxPipe_";

        public static IEnumerable<string> GetAllPipesReduced(string pipesRoot, GlobFormatMatcher filter) =>
            GetAllPipes(pipesRoot).Where(filter.IsMatch);

        public static IEnumerable<string> GetAllPipes(string pipesRoot)
        {
            if (OperatingSystem.IsWindows())
            {
                return Directory.GetFiles(pipesRoot).Select(p => p.Substring(pipesRoot.Length));
            }
            return Directory.GetFiles(Path.GetTempPath(), UnixPipePrefix + "*")
                .Select(p => Path.GetFileName(p).Substring(UnixPipePrefix.Length));
        }

        public static bool PipeExists(string pipeName) =>
            OperatingSystem.IsWindows()
                ? GetAllPipes(@"\\.\pipe\").Contains(pipeName, StringComparer.OrdinalIgnoreCase)
                : File.Exists(Path.Combine(Path.GetTempPath(), UnixPipePrefix + pipeName));
    }
}
