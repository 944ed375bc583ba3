using System;
using System.Dynamic;
using System.Reflection;
using System.Threading.Tasks;
using Google.Protobuf;
using Melranex.Communication.Grpc.Routing;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Core.Utils;
using Melranex.Communication.Ipc.Internal;
using Melranex.Communication.Ipc.Routing.Client.Internal;
using Melranex.Communication.Ipc.Routing.Common;
using Melranex.Communication.Ipc.Routing.Utils;

namespace Melranex.Communication.Ipc.Routing.Client
{
    /// <summary>
    /// Stands for the IPC interface T on the routing client: each call goes to the server as
    /// "Interface:Method" with its arguments as JSON. When BubbleServerException is false a
    /// failed call gives the default result instead of throwing.
    /// </summary>
    public class ClientInterface<T> : InterfaceBase<T>
    {
        private static readonly MethodInfo SwallowTaskOfTMethod =
            typeof(ClientInterface<T>).GetMethod(nameof(SwallowTaskOfT), BindingFlags.NonPublic | BindingFlags.Static);

        internal RoutingIpcClient IpcClient { get; }

        public bool BubbleServerException { get; }

        internal ClientInterface(RoutingIpcClient ipcClient, bool bubbleServerException)
        {
            IpcClient = ipcClient;
            BubbleServerException = bubbleServerException;
        }

        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
        {
            var request = new RoutableIpcRequest
            {
                Route = typeof(T).FullName + ":" + binder.Name,
                Payload = ByteString.CopyFrom(new GrpcRequestMessage { Arguments = args.ToJsonStrArray() }.SerializeObjectJsonBytes())
            };
            var returnType = GetMethodReturnType(binder.Name);
            if (returnType.IsGenericType && returnType.GetGenericTypeDefinition() == typeof(Task<>))
            {
                var innerType = returnType.GetGenericArguments()[0];
                var task = TaskMapper.MapTaskOfTMethod.Value.MakeGenericMethod(innerType)
                                     .Invoke(null, new object[] { IpcClient.ExecuteRequestAsync(request), request });
                result = BubbleServerException ? task : SwallowTaskOfTMethod.MakeGenericMethod(innerType).Invoke(null, new[] { task });
                return true;
            }
            if (returnType == typeof(Task))
            {
                var task = (Task)TaskMapper.MapTaskMethod.Value.Invoke(null, new object[] { IpcClient.ExecuteRequestAsync(request), request });
                result = BubbleServerException ? task : SwallowTask(task);
                return true;
            }
            try
            {
                var response = IpcClient.ExecuteRequest(request);
                TaskMapper.PropagateOfServerException(response);
                result = DataSerializer.DeserializeToType(response.Payload.ToStringUtf8(), returnType);
            }
            catch (Exception) when (!BubbleServerException)
            {
                result = returnType.IsValueType && returnType != typeof(void) ? Activator.CreateInstance(returnType) : null;
            }
            return true;
        }

        private static async Task<TResult> SwallowTaskOfT<TResult>(Task<TResult> task)
        {
            try
            {
                return await task;
            }
            catch (MelranexClientGrpcException)
            {
                return default;
            }
        }

        private static async Task SwallowTask(Task task)
        {
            try
            {
                await task;
            }
            catch (MelranexClientGrpcException)
            {
            }
        }
    }
}
