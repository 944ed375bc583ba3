/*
 * Helpers that turn arbitrary strings into usable file names and extract name parts, returning
 * empty for blank input.
 */
using System.IO;

namespace LorbeRel.Application.Extensions;

public static class FilePathExtensions
{
    /// <summary>
    /// Splitting on each invalid character and rejoining with underscores turns every invalid
    /// character into one underscore: "a:b?c" becomes "a_b_c".
    /// </summary>
    public static string SanitizeFileName(this string fileName) =>
        string.Join('_', fileName.Split(Path.GetInvalidFileNameChars()));

    public static string ToExtensionSafe(this string fileName) =>
        fileName.SanitizeFileName().ToExtension();

    public static string ToFileNameWithoutExtensionSafe(this string fileName) =>
        fileName.SanitizeFileName().ToFileNameWithoutExtension();

    public static string ToStringOrEmpty(this object? value) => value?.ToString() ?? string.Empty;

    private static string ToExtension(this string fileName)
    {
        // Blank or whitespace-only input returns an empty string without calling Path.
        return !string.IsNullOrWhiteSpace(fileName)
            ? Path.GetExtension(fileName)
            : string.Empty;
    }

    public static string ToFileNameWithoutExtension(this string fileName)
    {
        return !string.IsNullOrWhiteSpace(fileName)
            ? Path.GetFileNameWithoutExtension(fileName)
            : string.Empty;
    }
}
