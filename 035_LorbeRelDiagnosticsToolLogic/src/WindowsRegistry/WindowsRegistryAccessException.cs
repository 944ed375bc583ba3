/*
 * Wraps a registry failure with a message, so it can be logged together with the original
 * exception.
 */
using System;

namespace LorbeRel.DiagnosticsTool.Logic.WindowsRegistry;

public class WindowsRegistryAccessException : Exception
{
    public WindowsRegistryAccessException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
