/*
 * Turns a pending routed call into a task that completes with nothing, with a JSON-deserialized
 * value, or with whatever a supplied processor builds, and that faults with
 * MelranexClientGrpcException when the call fails. GetRpcResultOfTask is the shared first step: it
 * awaits the call, turns transport failures into exceptions tagged with the request's route, then
 * throws on a non-OK server code. The public Lazy fields expose the private mapping methods as
 * MethodInfo, so they can be invoked by reflection once closed over a result type.
 */
namespace Melranex.Communication.Ipc.Routing.Utils
{
    using System;
    using System.Linq;
    using System.Reflection;
    using System.Threading.Tasks;
    using ImpromptuInterface;
    using Newtonsoft.Json;
    using Melranex.Communication.Grpc.Routing;
    using Melranex.Communication.Ipc.Annotations;
    using Melranex.Communication.Ipc.Annotations.Utilities;
    using Melranex.Communication.Ipc.Routing.Client;
    using StatusCode = global::Grpc.Core.StatusCode;
    using RpcException = global::Grpc.Core.RpcException;

    /// <summary>
    /// Turns raw routed responses into tasks that either complete with a typed result or fault with
    /// a MelranexClientGrpcException carrying an ErrorCode.
    /// </summary>
    public static class TaskMapper
    {
        /// <summary>
        /// Converts an already-checked response into an object of targetType; ProcessAndMapTaskOfT
        /// passes it the response and typeof its TaskType, then casts the returned object.
        /// </summary>
        public delegate object TaskMapperProcessor( RoutableIpcResponse response, Type targetType );

        /// <summary>
        /// Helper method to get the correct MethodInfo
        /// </summary>
        public static readonly Lazy<MethodInfo> MapTaskMethod = new Lazy<MethodInfo>(()
                                                                                         => typeof(TaskMapper)
                                                                                            .GetMethods(BindingFlags.NonPublic | BindingFlags.Static)
                                                                                            .FirstOrDefault(m => m.Name == nameof(MapTask))
                                                                                    );

        /// <summary>
        /// Helper method to get the correct MethodInfo
        /// </summary>
        public static readonly Lazy<MethodInfo> MapTaskOfTMethod = new Lazy<MethodInfo>(()
                                                                                            => typeof(TaskMapper)
                                                                                               .GetMethods(BindingFlags.NonPublic | BindingFlags.Static)
                                                                                               .FirstOrDefault(m => m.Name == nameof(MapTaskOfT))
                                                                                       );

        /// <summary>
        /// Helper method to get the correct MethodInfo
        /// </summary>
        public static readonly Lazy<MethodInfo> ProcessAndMapTaskOfTMethod = new Lazy<MethodInfo>(()
                                                                                                      => typeof(TaskMapper)
                                                                                                         .GetMethods(BindingFlags.NonPublic | BindingFlags.Static)
                                                                                                         .FirstOrDefault(m => m.Name == nameof(ProcessAndMapTaskOfT))
        );

        /// <summary>
        /// Any code other than OK is thrown with the payload read as UTF-8 text as the message and
        /// the response code as the ErrorCode, so a server error reaches the caller as a faulted
        /// task.
        /// </summary>
        public static void PropagateOfServerException(RoutableIpcResponse response )
        {
            if( (ErrorCode)response.Code != ErrorCode.OK )
            {
                throw new MelranexClientGrpcException( response.Payload.ToStringUtf8(), (ErrorCode)response.Code );
            }
        }

        /// <summary>
        /// Transport failures are sorted before the server's code is checked: a
        /// MelranexClientGrpcException passes through untouched, a gRPC Unavailable status becomes
        /// RemoteClosedConnection, and anything else becomes GrpcError.
        /// </summary>
        private static async Task<RoutableIpcResponse> GetRpcResultOfTask(Task<RoutableIpcResponse> value, RoutableIpcRequest basicMessage)
        {
            RoutableIpcResponse response;
            try
            {
                response = await value;
            }
            // Add the targeted route to the exception. The route can sometimes be important when
            // the code catches the exception.
            catch( MelranexClientGrpcException )
            {
                throw;
            }
            catch( RpcException ex ) when( ex.Status.StatusCode == StatusCode.Unavailable )
            {
                throw new MelranexClientGrpcException( MelranexGrpcExceptionFormatted( basicMessage, ex ),
                                                   ErrorCode.RemoteClosedConnection );
            }
            catch( Exception ex )
            {
                throw new MelranexClientGrpcException( MelranexGrpcExceptionFormatted( basicMessage, ex ), ErrorCode.GrpcError );
            }
            // Reached only when the call itself completed, so a server-side error code is raised
            // separately from the transport failures above.
            PropagateOfServerException( response );
            return response;
        }

        /// <summary>
        /// Used for calls with no result value: the response is awaited and checked, then dropped.
        /// </summary>
        private static async Task MapTask( Task<RoutableIpcResponse> value, RoutableIpcRequest basicMessage )
        {
            RoutableIpcResponse response;
            try
            {
                response = await GetRpcResultOfTask(value, basicMessage);
            }
            catch(MelranexClientGrpcException)
            {
                // The exception thrown from GetRpcResultOfTask is already formatted.
                throw;
            }
            catch(Exception ex)
            {
                // Any other exception type is wrapped with GrpcError and the route, so callers see
                // a single exception type.
                throw new MelranexClientGrpcException( MelranexGrpcExceptionFormatted( basicMessage, ex ), ErrorCode.GrpcError);
            }

            PropagateOfServerException( response );
        }

        /// <summary>
        /// Example: an InvalidOperationException with message 'boom' on route 'Svc/Run' gives
        /// System.InvalidOperationException: 'boom'. Done when calling: 'Svc/Run'.
        /// </summary>
        private static string MelranexGrpcExceptionFormatted( RoutableIpcRequest basicMessage, Exception ex )
        {
            return ex.GetType().FullName + ": '" + ex.Message + "'. Done when calling: '" + basicMessage.Route + "'.";
        }

        private static async Task<TaskType> MapTaskOfT<TaskType>( Task<RoutableIpcResponse> value, RoutableIpcRequest basicMessage )
        {
            var response = await GetRpcResultOfTask(value, basicMessage);
            // The payload is read as UTF-8 JSON and deserialized with Newtonsoft, so a payload of
            // 42 with TaskType int completes the task with 42.
            string responseString = response.Payload.ToStringUtf8();
            return (TaskType)JsonConvert.DeserializeObject(responseString, typeof(TaskType));
        }

        private static async Task<TaskType> ProcessAndMapTaskOfT<TaskType>( Task<RoutableIpcResponse> value,
                                                                            TaskMapperProcessor processor,
                                                                            RoutableIpcRequest basicMessage )
        {
            var response = await GetRpcResultOfTask(value, basicMessage);
            // The processor receives typeof(TaskType) with the response; if it returns an object
            // of an unrelated type, the cast throws InvalidCastException.
            return (TaskType)processor?.Invoke( response, typeof(TaskType) );
        }
    }
}
