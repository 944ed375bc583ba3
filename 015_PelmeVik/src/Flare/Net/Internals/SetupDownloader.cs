/*
 * Downloads a setup file over HTTP and writes it to the given path, creating the target folder
 * first.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Melranex.Common.Validation.FileSigning;
using Flare.Net.Internals.Utility;

namespace Flare.Net.Internals;

public sealed class SetupDownloader : ISetupDownloader
{
    private readonly HttpClient _httpClient;

    public SetupDownloader(HttpClient httpClient)
        => _httpClient = httpClient;

    public async Task DownloadAsync(Uri url, string setupFilePath)
    {
        Guard.NotNull(url, nameof(url));
        Guard.NotEmpty(setupFilePath, nameof(setupFilePath));

        var response = await _httpClient.GetAsync(url);
        // A non-success status throws here, before the folder or file is created, so a failed
        // request leaves nothing new on disk.
        response.EnsureSuccessStatusCode();

        EnsureDirectoryExists(setupFilePath);

        Stream setupStream = await response.Content.ReadAsStreamAsync();
        await SaveSetup(setupFilePath, setupStream);
    }

    private static async Task SaveSetup(string setupFilePath, Stream setupStream)
    {
        // File.Create overwrites any file already at this path, and the using block closes it so
        // later reads, such as the hash check, can open it.
        using (var fileStream = File.Create(setupFilePath))
        {
            await setupStream.CopyToAsync(fileStream);
            await fileStream.FlushAsync();
        }
    }

    private static void EnsureDirectoryExists(string filePath)
    {
        string directory = Path.GetDirectoryName(filePath);

        if (!Directory.Exists(directory))
            Directory.CreateDirectory(directory);
    }
}
