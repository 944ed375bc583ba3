/*
 * Builds a diagnostics zip archive. The text output of each IDiagnostics provider is gathered
 * concurrently, WFP rules are exported to an XML file, and each IDiagnosticsFiles provider then
 * supplies file paths, all of which end up in one archive. Both kinds of provider go through
 * ExecuteDiagnostics, which turns a provider failure into text rather than an exception, so one
 * failing provider does not stop the archive. The output providers' text becomes a single
 * DiagnosticsLog.txt entry, while from the file providers only the path lists are used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Liberation.Diagnostics.Internal;
using Liberation.Diagnostics.Logging;
using Liberation.Shared;

namespace Liberation.Diagnostics
{
    public class AppDiagnostics
    {
        private readonly IEnumerable<IDiagnostics> _diagnostics;
        private readonly IEnumerable<IDiagnosticsFiles> _diagnosticsFiles;
        private readonly ILog _logger = LogProvider.GetCurrentClassLogger();

        public AppDiagnostics(IEnumerable<IDiagnostics> diagnostics, IEnumerable<IDiagnosticsFiles> diagnosticsFiles)
        {
            _diagnostics = diagnostics;
            _diagnosticsFiles = diagnosticsFiles;
        }

        /// <summary>
        /// Collects application diagnostics and creates an archive.
        /// </summary>
        /// <param name="destinationFolder">Path of the folder where archive will be created</param>
        /// <returns>Path of the destination folder</returns>
        public async Task<string> CreateZip(string destinationFolder)
        {
            // The value returned at the end is this archive file path, not the folder. Its folder
            // is created first so that the archive can be written there.
            var archiveDestination = GetDiagnosticsArchivePath(destinationFolder);
            EnsureDirectoryExists(archiveDestination);

            // Task.WhenAll keeps the providers' enumeration order, so log sections follow that
            // order whatever order the providers finish in.
            var diagnostics = await Task.WhenAll(_diagnostics
                .Select(d => ExecuteDiagnostics(d.GetType().Name, d.Output)));

            _logger.Info($"Collecting WFP rules...");
            var wfpRulesExporter = new WfpRulesExporter();
            await wfpRulesExporter.Export(destinationFolder + "wfpRules.xml");

            // Runs only after the WFP export has finished, so the export and the file providers
            // never overlap.
            var diagnosticsFiles = await Task.WhenAll(_diagnosticsFiles
                .Select(d => ExecuteDiagnostics(d.GetType().Name, d.Files)));

            await CreateArchive(
                archiveDestination, 
                diagnostics.Select(d => d.DiagnosticsOutput).Join(Environment.NewLine),
                diagnosticsFiles.SelectMany(d => d.Files).Append(destinationFolder + "wfpRules.xml"));

            return archiveDestination;
        }

        private static string GetDiagnosticsArchivePath(string destinationFolder)
        {
            // The universal sortable format puts colons in the time, and Windows file names reject
            // colons, so a time of 14:05:09 becomes 14_05_09.
            var archiveFileName = $@"{DateTime.Now:u}-logs.zip";
            archiveFileName = archiveFileName.Replace(":", "_");
            var path = Path.Combine(destinationFolder, archiveFileName);
            return path;
        }
        
        private static void EnsureDirectoryExists(string path)
        {
            var folder = Path.GetDirectoryName(path);
            Directory.CreateDirectory(folder);
        }

        private static async Task CreateArchive(string destinationPath, string diagnosticsOutput, IEnumerable<string> files)
        {
            using (var archive = new FileArchive(destinationPath))
            {
                await archive.AddFiles(files);
                // The combined provider text is added as a generated entry after the collected
                // files.
                await archive.AddTextFile("DiagnosticsLog.txt", diagnosticsOutput);
            }
        }

        private async Task<(string DiagnosticsOutput, IEnumerable<string> Files)> ExecuteDiagnostics(
            string diagnosticsName, Func<Task<IEnumerable<string>>> diagnostics)
        {
            _logger.Info($"Executing {diagnosticsName}");

            var diagnosticsOutput = new StringBuilder();
            diagnosticsOutput.AppendLine("##################################################");
            diagnosticsOutput.AppendLine();
            diagnosticsOutput.AppendLine(diagnosticsName);
            // Stays empty when the provider throws, so a failed provider contributes a header and
            // error text but no files.
            var results = new string[] { };
            try
            {
                results = (await diagnostics()).ToArray();
                diagnosticsOutput.AppendLine(results.Join(Environment.NewLine));
            }
            catch (Exception exc)
            {
                diagnosticsOutput.AppendLine($"Diagnostics provider {diagnosticsName} failed\r\n");
                diagnosticsOutput.AppendLine(exc.ToString());
            }

            return (diagnosticsOutput.ToString(), results);
        }

    }
}
