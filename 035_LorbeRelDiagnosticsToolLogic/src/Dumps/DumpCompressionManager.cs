/*
 * Compresses one dump file into an output file through FileCompressor and logs the start, each
 * progress percentage the compressor reports, and the end; the token is passed through, so
 * cancelling stops the copy.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.DiagnosticsTool.Logic.Dumps;

public class DumpCompressionManager(FileCompressor fileCompressor, ILogger<DumpCompressionManager> logger)
{
    public async Task CompressAsync(string dumpFile, string outputFile, CancellationToken token)
    {
        logger.LogInformation("Compressing dump file to {outputFile}", outputFile);

        var progress = new Progress<int>(p =>
        {
            logger.LogInformation("Progress {p}%", p);
        });

        await fileCompressor
            .CompressAsync(
                dumpFile,
                outputFile,
                progress,
                token);

        logger.LogInformation("Done compressing dump file");
    }
}
