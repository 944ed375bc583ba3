/*
 * Static helpers for reading and writing whole text files, deleting a file only when it exists,
 * and creating a directory while logging the outcome.
 */
using Microsoft.Extensions.Logging;

namespace LorbeRel.Shared;

public static class FileUtils
{
    public static async Task<string> ReadTextAsync(string fileName)
    {
        using var reader = File.OpenText(fileName);
        return await reader.ReadToEndAsync();
    }

    public static async Task WriteTextAsync(string fileName, string text)
    {
        // CreateText truncates an existing file or creates a new one, so the text replaces any
        // earlier contents.
        await using var fileWriter = File.CreateText(fileName);
        await fileWriter.WriteAsync(text);
    }

    public static void DeleteFileSafe(string fileName)
    {
        // Checking existence first means a missing file is simply skipped.
        if (File.Exists(fileName))
        {
            File.Delete(fileName);
        }
    }

    public static void CreateFolderIfNonExisting(string location, ILogger logger)
    {
        try
        {
            if (Directory.Exists(location))
            {
                logger.LogInformation("Directory already exists.");
                return;
            }

            logger.LogInformation("Creating new directory.");
            Directory.CreateDirectory(Path.GetDirectoryName(location) ?? string.Empty);
        }
        catch (Exception e)
        {
            // Failures are only logged, never rethrown, so callers cannot detect them.
            logger.LogError(e, "Failed to create new directory.");
        }
    }
}
