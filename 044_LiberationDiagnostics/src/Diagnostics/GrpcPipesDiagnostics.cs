/*
 * Lists the named pipes whose names match a fixed prefix by treating the local pipe namespace as a
 * directory, and returns them as one newline-joined entry.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Liberation.Diagnostics.Diagnostics
{
    public class GrpcPipesDiagnostics : IDiagnostics
    {
        public async Task<IEnumerable<string>> Output()
        {
            return GetGrpcPipes();
        }
        
        private IEnumerable<string> GetGrpcPipes()
        {
            const string grpcPipesPath = @"\\.\pipe\";
            var pipeFiles = Directory.GetFiles(grpcPipesPath, "Melranex*", SearchOption.TopDirectoryOnly);
            // With no matching pipes, the single entry is an empty string.
            yield return string.Join("\n", pipeFiles);
        }
    }
}
