/*
 * Wraps an exception so it can be published as an event message.
 */
using System;

namespace LorbeRel.Application.Core.Errors;

public class ErrorMessage
{
    public ErrorMessage(Exception exception)
    {
        Exception = exception;
    }

    public Exception Exception { get; }
}
