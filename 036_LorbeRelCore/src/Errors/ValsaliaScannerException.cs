/*
 * Exception type that carries only a message, with no inner exception.
 */
using System;

namespace LorbeRel.Core.Errors;

public class ValsaliaScannerException : Exception
{
    public ValsaliaScannerException(string message)
        : base(message)
    { }
}
