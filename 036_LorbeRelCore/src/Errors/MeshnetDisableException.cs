/*
 * Exception for a failed meshnet disable that keeps a type and a numeric code, and records
 * message, code, type and URL in Data, writing the text null when no message is given.
 */
using System;

namespace LorbeRel.Core.Errors;

public class MeshnetDisableException :  Exception
{
    public MeshnetExceptionType ExceptionType { get; }
    public int ErrorCode { get; set; }

    public MeshnetDisableException(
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
    }

    /// <summary>
    /// Data rejects a key it already holds, so reusing Message, ErrorCode, ExceptionType or UsedUrl
    /// here throws.
    /// </summary>
    public void Add(string key, object value)
    {
        Data.Add(key, value);
    }
}
