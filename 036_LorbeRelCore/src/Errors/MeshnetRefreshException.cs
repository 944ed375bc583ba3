/*
 * Exception for failed meshnet refreshes. When the inner exception is a MeshnetException, its Data
 * entries are copied into this one, so keys such as Feature and UsedUrl travel with the outer
 * exception.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace LorbeRel.Core.Errors;

public class MeshnetRefreshException : Exception
{
    public Dictionary<string, object> AdditionalContent { get; }
    public MeshnetExceptionType ExceptionType { get; }
    public int ErrorCode { get; set; }

    public MeshnetRefreshException(
        MeshnetExceptionType exceptionType,
        string message = null,
        Exception innerException = null,
        int errorCode = default)
        : base(message, innerException)
    {
        ExceptionType = exceptionType;
        ErrorCode = errorCode;

        // Any other inner exception type adds nothing to Data.
        if (innerException is MeshnetException exception)
        {
            foreach (DictionaryEntry kvp in exception.Data)
                Data.Add(kvp.Key, kvp.Value);
        }
    }
}
