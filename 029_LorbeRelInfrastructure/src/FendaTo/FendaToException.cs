using System;

namespace LorbeRel.Infrastructure.FendaTo;

/// <summary>
/// An error while passing context to the analytics client, wrapping what the client threw.
/// </summary>
public class FendaToException : Exception
{
    public FendaToException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
