/*
 * Meshnet exception that records message, code, type, URL and a fixed Feature value of
 * feature-meshnet in Data. Add, together with the IEnumerable implementation, lets a collection
 * initializer append more entries after construction.
 */
using System;

namespace LorbeRel.Core.Errors;

public sealed class MeshnetException : Exception, System.Collections.IEnumerable
{
    public MeshnetExceptionType ExceptionType { get; }
    public int ErrorCode { get; set; }

    public MeshnetException(
        MeshnetExceptionType exceptionType,
        string message = null,
        Exception innerException = null,
        int errorCode = default,
        string usedUrl = "")
        : base(message, innerException)
    {
        ExceptionType = exceptionType;
        ErrorCode = errorCode;

        Data.Add("Message", message ?? "null");
        Data.Add("ErrorCode", errorCode);
        Data.Add("ExceptionType", exceptionType);
        Data.Add("UsedUrl", usedUrl);
        Data.Add("Feature", "feature-meshnet");
    }

    public void Add(string key, object value)
    {
        // Throws if the key is already present, including any of the five keys set by the
        // constructor.
        Data.Add(key, value);
    }

    /// <summary>
    /// Lets callers add report data with a collection initializer.
    /// </summary>
    public System.Collections.IEnumerator GetEnumerator() => Data.GetEnumerator();
}
