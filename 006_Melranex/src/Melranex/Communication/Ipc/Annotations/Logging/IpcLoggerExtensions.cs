/*
 * Lets any object get a logger named after its runtime type by calling this.GetLogger().
 */
namespace Melranex.Communication.Ipc.Annotations.Logging
{
    public static class IpcLoggerExtensions
    {
        public static IpcLogger GetLogger(this object source) => IpcLogger.GetLogger(source);
    }
}
