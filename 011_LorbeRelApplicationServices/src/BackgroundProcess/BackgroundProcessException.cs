/*
 * Exception for background-process handling; the manager throws it when a service start type
 * cannot be changed.
 */
namespace LorbeRel.Application.Services.BackgroundProcess;

public class BackgroundProcessException : Exception
{
    public BackgroundProcessException(string message)
        : base(message)
    {
    }

    public BackgroundProcessException(string message, Exception innerException)
        : base(message, innerException)
    {
    }
}
