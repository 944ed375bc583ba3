/*
 * String helpers that make file names usable before taking their parts.
 */
using System.IO;
namespace LorbeRel.Core.Extensions;

public static class FilePathExtensions
{
    public static string SanitizeFileName(this string fileName)
    {
        // Each invalid character becomes one underscore; with ':' invalid, a:b.txt becomes
        // a_b.txt.
        return string.Join("_", fileName.Split(Path.GetInvalidFileNameChars()));
    }

    public static string ToExtensionSafe(this string fileName)
    {
        return fileName.SanitizeFileName().ToExtension();
    }

    /// <summary>
    /// Sanitizing first removes separators, so the part comes from the whole name. For example,
    /// dir/x.txt gives the extension .txt and the name dir_x.
    /// </summary>
    public static string ToFileNameWithoutExtensionSafe(this string fileName)
    {
        return fileName.SanitizeFileName().ToFileNameWithoutExtension();
    }

    public static string ToStringOrEmpty(this object value) => value == null ? "" :  value.ToString();

    private static string ToExtension(this string fileName)
        => string.IsNullOrWhiteSpace(fileName) ? "" : Path.GetExtension(fileName);

    /// <summary>
    /// Empty or whitespace input yields an empty string.
    /// </summary>
    public static string ToFileNameWithoutExtension(this string fileName)
        => string.IsNullOrWhiteSpace(fileName) ? "" : Path.GetFileNameWithoutExtension(fileName);
}
