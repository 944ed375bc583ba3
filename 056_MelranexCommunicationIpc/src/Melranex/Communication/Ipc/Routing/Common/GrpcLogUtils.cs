using Melranex.Communication.Ipc.Annotations.Logging;

namespace Melranex.Communication.Ipc.Routing.Common
{
    public static class GrpcLogUtils
    {
        public static void LogCallOnMethodWithResult(string[] arguments, string interfaceName, string method, string result, bool isAQueryCall = false)
        {
            if (!IpcLogger.ShouldLog(LogLevel.Trace))
            {
                return;
            }
            var kind = isAQueryCall ? "Query" : "Call";
            IpcLogger.IpcLog.Trace($"{kind} {interfaceName}:{method}({string.Join(", ", arguments ?? System.Array.Empty<string>())}) => {result}");
        }
    }
}
