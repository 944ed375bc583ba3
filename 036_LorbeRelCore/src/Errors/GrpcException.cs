using System;
using System.Collections.Generic;
using LorbeRel.Core.Interfaces.Errors;

namespace LorbeRel.Core.Errors;

/// <summary>
/// An exception is a wrapper for actual gRPC call failures, allows to construct user friendly
/// exception message with additional information about the error (ex. last available server).
/// </summary>
public class GrpcException : Exception, IKnownException, IAdditionalInfoException
{
    /// <summary>
    /// AdditionalContent is stored as passed, so null is kept.
    /// </summary>
    public GrpcException(string message, Dictionary<string, object> additionalContent)
        : base(message)
    {
        AdditionalContent = additionalContent;
    }

    public GrpcException(
        string message,
        Exception innerException,
        Dictionary<string, object> additionalContent)
        : base(message, innerException)
    {
        AdditionalContent = additionalContent;
    }

    public Dictionary<string, object> AdditionalContent { get; set; }

    public KnownExceptions Type => KnownExceptions.GrpcException;
}
