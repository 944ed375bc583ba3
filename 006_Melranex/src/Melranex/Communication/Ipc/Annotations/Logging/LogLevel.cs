/*
 * Severity order for IpcLogger's threshold check: later members are more severe.
 */
namespace Melranex.Communication.Ipc.Annotations.Logging
{
    public enum LogLevel
    {
        Trace,
        Debug,
        Info,
        Warning,
        Error,
        Fatal
    }
}
