using System.Threading.Tasks;
using Liberation.OS.Processing;

namespace Liberation.Diagnostics.Internal
{
    /// <summary>
    /// Writes the Windows Filtering Platform filters to an XML file with netsh.
    /// </summary>
    internal class WfpRulesExporter
    {
        public Task Export(string filePath)
        {
            var netsh = System.Environment.GetFolderPath(System.Environment.SpecialFolder.System) + @"\netsh.exe";
            return Task.Run(() =>
                new ProcessStarter { TimeOut = System.TimeSpan.FromMinutes(2) }
                    .Cmd(netsh, false, $"wfp show filters file=\"{filePath}\""));
        }
    }
}
