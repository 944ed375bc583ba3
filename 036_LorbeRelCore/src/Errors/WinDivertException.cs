/*
 * Exception type that carries only a message, with no inner exception.
 */
namespace LorbeRel.Core.Errors;

public class WinDivertException : Exception
{
    public WinDivertException(string message) : base(message)
    {
    }
}
