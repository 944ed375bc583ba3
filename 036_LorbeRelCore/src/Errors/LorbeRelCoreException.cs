using System;

namespace LorbeRel.Core.Errors;

/// <summary>
/// A failure the client expects and shows to the user by its message (see EventFacade's error
/// publishing).
/// </summary>
public class LorbeRelCoreException : Exception
{
    public LorbeRelCoreException()
    {
    }

    public LorbeRelCoreException(string message)
        : base(message)
    {
    }

    public LorbeRelCoreException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
