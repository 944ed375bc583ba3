/*
 * Copies a file through a GZipStream into a new output file in 8192-byte chunks and reports
 * progress in steps of 20 percent; File.Create replaces any existing output file.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.DiagnosticsTool.Logic.Dumps;

public class FileCompressor
{
    private const int DefaultCopyBufferSize = 8192;

    public async Task CompressAsync(string file, string outputFile, IProgress<int> progress, CancellationToken token)
    {
        using var fileStream = File.OpenRead(file);
        await CompressToFileAsync(fileStream, outputFile, progress, token);
    }

    private static async Task CompressToFileAsync(Stream inputStream, string outputFile, IProgress<int> progress, CancellationToken token)
    {
        using var fileStream = File.Create(outputFile);
        using var compressedStream = new GZipStream(fileStream, CompressionMode.Compress);
        await CopyStream(inputStream, compressedStream, progress, token).ConfigureAwait(false);
    }

    private static async Task CopyStream(Stream input, Stream output, IProgress<int> progress, CancellationToken token)
    {
        var buffer = new byte[DefaultCopyBufferSize];
        var stepPercentage = 20;
        // Each report needs at least a fifth of the input length read since the previous report.
        // The counter resets to zero at each report, so bytes beyond the step are not carried
        // over. For an empty file stepSize is 0, and the final zero-byte read still reports 20.
        var stepSize = input.Length / 5;
        long currentBuffer = 0;
        var currentProgress = 0;

        int readBuffer;
        do
        {
            readBuffer = await input.ReadAsync(buffer, 0, buffer.Length, token).ConfigureAwait(false);
            await output.WriteAsync(buffer, 0, readBuffer, token).ConfigureAwait(false);

            currentBuffer += readBuffer;
            if (currentBuffer >= stepSize)
            {
                currentBuffer = 0;
                currentProgress += stepPercentage;
                progress.Report(currentProgress);
            }
        } while (readBuffer != 0);
    }
}
