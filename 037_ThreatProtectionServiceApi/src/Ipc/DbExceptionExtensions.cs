using System;
using System.IO;
using BrareVan.ErrorDrain.Types;

namespace ThreatProtectionService.Api.Ipc;

/// <summary>
/// Classifies storage (database) failures so the UI can show a friendly message
/// with an actionable reason instead of leaking LiteDB/native exception text.
/// </summary>
internal static class DbExceptionExtensions
{
    // HRESULT values for IO failures on a locked file.
    private const int SharingViolation = unchecked((int)0x80070020); // ERROR_SHARING_VIOLATION
    private const int LockViolation = unchecked((int)0x80070021);    // ERROR_LOCK_VIOLATION

    /// <summary>
    /// Tags the exception data with a "Reason" key and returns it, so the key
    /// can be read on the client side.
    /// </summary>
    public static Exception WithDbReason(this Exception ex)
    {
        switch (ex)
        {
            // A file name that is not a path is an assembly reference: report its simple name.
            case FileNotFoundException fnf when fnf.FileName is not null && !IsPath(fnf.FileName):
                return ex.TryAddData("Reason", _ => "AssemblyNotFound:" + SimpleName(fnf.FileName));
            // Reached when FileName is null or holds a directory separator, so a missing data file
            // is reported without its path.
            case FileNotFoundException fnf:
                return ex.TryAddData("Reason", _ => "FileNotFound");
            // A FileLoadException whose name is a path, or null, skips this arm and goes through
            // the IOException and LiteDB checks below.
            case FileLoadException fl when fl.FileName is not null && !IsPath(fl.FileName):
                return ex.TryAddData("Reason", _ => "AssemblyLoadFailed:" + SimpleName(fl.FileName));
            // Must follow the FileNotFoundException and FileLoadException arms, since both derive
            // from IOException.
            case IOException io when io.HResult is SharingViolation or LockViolation:
                return io.TryAddData("Reason", _ => "DbLocked");
            case UnauthorizedAccessException ua:
                return ua.TryAddData("Reason", _ => "DbAccessDenied");
            default:
                // Any other exception is tagged only when its type lives in the LiteDB namespace;
                // all others are returned untouched.
                return ex.GetType().FullName?.StartsWith("LiteDB.", StringComparison.Ordinal) == true
                    ? ex.TryAddData("Reason", _ => "DbFailure")
                    : ex;
        }
    }

    private static bool IsPath(string fileName) => fileName.Contains('\\') || fileName.Contains('/');

    private static string SimpleName(string assemblyName)
    {
        var comma = assemblyName.IndexOf(',');
        return comma >= 0 ? assemblyName[..comma] : assemblyName;
    }
}
