/*
 * Converts transport responses into results or exceptions on the calling side. Every failure,
 * whether a transport fault or a non-Success error code from the server, surfaces as a
 * MelranexClientGrpcException whose message names the method called. The private mapping methods
 * are reached through reflection: the Lazy MethodInfo fields look each one up by name on first
 * use. The generic ones must be closed over the expected result type before they are invoked.
 */
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Grpc.Core;
using Newtonsoft.Json;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Core.Data;
using Melranex.Communication.Ipc.Utilities;

namespace Melranex.Communication.Ipc.Chaining.Routing.Utils
{
    internal static class ChainableTaskMapper
    {
        public static void PropagateOfServerException(IpcResponse response)
        {
            if (response.ErrorCode != ErrorCode.Success)
            {
                // The response bytes are decoded as UTF-8 and used as the message, matching the
                // server side, which writes error text into Response.
                throw new MelranexClientGrpcException(response.Response.BytesToUtf8String(), response.ErrorCode);
            }
        }

        private static async Task<IpcResponse> GetRpcResultOfTask(Task<IpcResponse> value, IpcRequest basicMessage)
        {
            IpcResponse result;
            try
            {
                result = await value;
            }
            catch (MelranexClientGrpcException)
            {
                // Already in the client format, so it is rethrown untouched to keep its code.
                throw;
            }
            catch (RpcException rpc) when (rpc.Status.StatusCode == StatusCode.Unavailable)
            {
                // Example: a named pipe that cannot be reached gives Unavailable instead of
                // General, so callers can tell a missing server apart from other faults.
                throw new MelranexClientGrpcException(MelranexGrpcExceptionFormatted(basicMessage, rpc), ErrorCode.Unavailable);
            }
            catch (System.Exception e)
            {
                throw new MelranexClientGrpcException(MelranexGrpcExceptionFormatted(basicMessage, e), ErrorCode.General);
            }

            // Transport succeeded; now a server-side error code, such as MethodNotFoundOnServer,
            // is turned into an exception.
            PropagateOfServerException(result);

            return result;
        }

        private static async Task MapTask(Task<IpcResponse> value, IpcRequest basicMessage)
        {
            IpcResponse result;
            try
            {
                result = await GetRpcResultOfTask(value, basicMessage);
            }
            catch (MelranexClientGrpcException)
            {
                throw;
            }
            catch (System.Exception e)
            {
                throw new MelranexClientGrpcException(MelranexGrpcExceptionFormatted(basicMessage, e), ErrorCode.General);
            }

            PropagateOfServerException(result);
        }

        private static string MelranexGrpcExceptionFormatted(IpcRequest basicMessage, System.Exception ex)
        {
            // Example: "System.TimeoutException: 'timed out'. Done when calling: 'Ns.IFoo:Bar'."
            return $"{ex.GetType().FullName}: '{ex.Message}'. Done when calling: '{basicMessage.Method}'.";
        }

        private static async Task<TaskType> MapTaskOfT<TaskType>(Task<IpcResponse> value, IpcRequest basicMessage)
        {
            IpcResponse result = await GetRpcResultOfTask(value, basicMessage);

            // Reverses the server's JSON serialization of the method result into TaskType.
            return (TaskType)JsonConvert.DeserializeObject(result.Response.BytesToUtf8String(), typeof(TaskType));
        }

        public delegate object TaskMapperProcessor(IpcResponse response, System.Type targetType);

        private static async Task<TaskType> ProcessAndMapTaskOfT<TaskType>(Task<IpcResponse> value, TaskMapperProcessor processor, IpcRequest basicMessage)
        {
            IpcResponse result = await GetRpcResultOfTask(value, basicMessage);

            // The processor alone decides how the response becomes TaskType and receives
            // typeof(TaskType) as the target.
            return (TaskType)processor?.Invoke(result, typeof(TaskType));
        }

        /// <summary>
        /// Each lookup runs once, on first Value access. Lazy's default mode makes that first
        /// access thread-safe.
        /// </summary>
        public static readonly System.Lazy<MethodInfo> MapTaskMethod = new System.Lazy<MethodInfo>(
            () => typeof(ChainableTaskMapper).GetMethods(BindingFlags.NonPublic | BindingFlags.Static).FirstOrDefault(m => m.Name == nameof(MapTask))
        );

        public static readonly System.Lazy<MethodInfo> MapTaskOfTMethod = new System.Lazy<MethodInfo>(
            () => typeof(ChainableTaskMapper).GetMethods(BindingFlags.NonPublic | BindingFlags.Static).FirstOrDefault(m => m.Name == nameof(MapTaskOfT))
        );

        public static readonly System.Lazy<MethodInfo> ProcessAndMapTaskOfTMethod = new System.Lazy<MethodInfo>(
            () => typeof(ChainableTaskMapper).GetMethods(BindingFlags.NonPublic | BindingFlags.Static).FirstOrDefault(m => m.Name == nameof(ProcessAndMapTaskOfT))
        );
    }
}
