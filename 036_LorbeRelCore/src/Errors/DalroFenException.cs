/*
 * Exception for DalroFen failures that keeps its ExceptionType and writes the message, type and
 * libdrop error code into Data under the keys ErrorMessage, ExceptionType and LibdropErrorCode, as
 * nameof yields.
 */
using System;
using System.Collections.Generic;
using LorbeRel.Core.Extensions;

namespace LorbeRel.Core.Errors;

public sealed class DalroFenException : Exception
{
    public DalroFenExceptionType ExceptionType { get; }

    public Dictionary<string, object> AdditionalContent { get; set; }

    public DalroFenException(DalroFenExceptionType exceptionType, string message,
        string libdropErrorCode) : base(message)
    {
        ExceptionType = exceptionType;
        Data.Add(nameof(ErrorContent.ErrorMessage), message);
        Data.Add(nameof(ErrorContent.ExceptionType), exceptionType);
        Data.Add(nameof(ErrorContent.LibdropErrorCode), libdropErrorCode);
    }
}
