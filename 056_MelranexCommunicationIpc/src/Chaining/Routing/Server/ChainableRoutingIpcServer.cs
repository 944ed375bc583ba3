/*
 * Exposes registered service objects through one request entry point: each request names an
 * interface and a method as "interface:method", and its payload is a JSON request message.
 * Implementors is a routing table keyed by interface full name, filled from builders at
 * construction or later through RegisterService. ExecuteRequestAsync parses the payload, splits
 * the method path and looks up the implementor inside IpcGil.Run, then invokes and awaits the call
 * outside it. The result is serialized to JSON and returned as a Success response. Any failure
 * becomes an error response rather than an exception.
 */
using Newtonsoft.Json;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Annotations.Logging;
using Melranex.Communication.Ipc.Annotations.Utilities;
using Melranex.Communication.Ipc.Chaining.Interfaces;
using Melranex.Communication.Ipc.Chaining.Routing.Internal;
using Melranex.Communication.Ipc.Core;
using Melranex.Communication.Ipc.Core.Data;
using Melranex.Communication.Ipc.Core.Utils;
using Melranex.Communication.Ipc.Routing.Common;
using Melranex.Communication.Ipc.Routing.Server;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Melranex.Communication.Ipc.Chaining.Routing.Server
{
    public class ChainableRoutingIpcServer : IServer
    {
        private readonly RoutingIpcServerInfo _serverInfo;
        /// <summary>
        /// Routing table keyed by Type.FullName of the service interface. Registering the same
        /// interface again replaces the earlier entry, because every write uses the indexer.
        /// </summary>
        public Dictionary<string, CachedImplementor> Implementors { get; } = new Dictionary<string, CachedImplementor>();
        /// <summary>
        /// The parameterless constructor runs first, so the server-info service is registered
        /// before any builder. A builder that serves the same interface would overwrite it.
        /// Capabilities is assigned after the builders are registered; null or whitespace becomes
        /// an empty string.
        /// </summary>
        public ChainableRoutingIpcServer(string capabilities, IEnumerable<IGrpcServiceBuilder> builders) : this()
        {
            this.BuildImplementors(builders);
            this.Capabilities = string.IsNullOrWhiteSpace(capabilities) ? string.Empty : capabilities;
        }

        public ChainableRoutingIpcServer()
        {
            // The server-info object receives this server and is itself registered as a builder,
            // so it is reachable through the same routing table as user services.
            this._serverInfo = new RoutingIpcServerInfo(this);
            this.RegisterServiceFromBuilder(this._serverInfo);
        }

        public string Capabilities
        {
            get => this._serverInfo.Capabilities;
            set => this._serverInfo.Capabilities = value;
        }

        public async Task<IpcResponse> ExecuteRequestAsync(IpcRequest request)
        {
            try
            {
                GrpcRequestMessage grpcRequestMessage = null;
                CachedImplementor implementor = null;
                (string interfaceName, string invocationPath) = (string.Empty, string.Empty);

                // Parsing, path splitting and the implementor lookup all run inside IpcGil.Run, as
                // RegisterService's writes to Implementors do. Invocation and awaiting happen
                // outside it.
                IpcGil.Run(() =>
                {
                    //Parse request
                    grpcRequestMessage = this.GetRequestMessage(request);

                    //Breakup path
                    (interfaceName, invocationPath) = MethodPathParse(request.Method);

                    //Get implementor
                    implementor = this.GetImplementor(interfaceName);
                });

                //Invoke underlying API
                object taskResult = implementor.Invoke(grpcRequestMessage, invocationPath);
                // Task results are awaited and their Result serialized; any other value is
                // serialized directly (see GetResultValue).
                string result = await this.GetResultValue(taskResult);

                GrpcLogUtils.LogCallOnMethodWithResult(grpcRequestMessage.Arguments, interfaceName, invocationPath, result);

                return new IpcResponse()
                {
                    Response = result.Utf8StringToBytes(),
                    ErrorCode = ErrorCode.Success
                };
            }
            catch (System.Reflection.TargetInvocationException ex)
            {
                // Reflection wraps exceptions thrown by the target method. Unwrapping lets a
                // MelranexClientGrpcException keep its own error code and message.
                if (ex.InnerException is MelranexClientGrpcException clientEx)
                {
                    return WrapException(clientEx);
                }

                // Any other inner exception, or the wrapper itself when there is none, is reported
                // as General with its type, message and stack trace.
                return WrapException(ex.InnerException ?? ex);
            }
            catch (MelranexClientGrpcException ex)
            {
                return WrapException(ex);
            }
            catch (Exception ex)
            {
                // Catches parse failures too. A method path without ':' makes MethodPathParse
                // index past the split array, and that ends up here as a General error.
                return WrapException(ex);
            }
        }

        private void BuildImplementors(IEnumerable<IGrpcServiceBuilder> builders)
        {
            foreach (IGrpcServiceBuilder builder in builders)
            {
                this.RegisterServiceFromBuilder(builder);
            }
        }

        /// <summary>
        /// Retrieves all interfaces implemented by the builder and registers API for every interface
        /// </summary>
        private void RegisterServiceFromBuilder(IGrpcServiceBuilder grpcServiceBuilder)
        {
            // The builder's runtime type is inspected, so every IGrpcService<T> it implements,
            // directly or inherited, is registered.
            var typeOfBuilder = grpcServiceBuilder.GetType();
            var interfaces = typeOfBuilder.GetInterfaces();
            var grpcServiceTypeInterface = typeof(IGrpcService<>);
            foreach (var interfaceType in interfaces)
            {
                if (interfaceType.IsGenericType && interfaceType.GetGenericTypeDefinition() == grpcServiceTypeInterface)
                {
                    var mustImplementType = interfaceType.GetGenericArguments()[0];
                    // IGrpcService<T> is only a marker here. The builder must also implement T
                    // itself, because the builder instance is stored as the implementor of T.
                    if (!mustImplementType.IsAssignableFrom(typeOfBuilder))
                    {
                        throw new Exception("Builder of type `" + typeOfBuilder.FullName + "` does not implement interface `" + mustImplementType.FullName + "`.");
                    }

                    GrpcRoutedValidators.IsCompatibleGrpcServerImplementation(mustImplementType, grpcServiceBuilder);
                    //Let's put it into the routing table
                    IpcLogger.GetLogger(this).Debug("Registering routing service implementor for `" + mustImplementType.FullName + "` from builder.");
                    // One builder implementing IGrpcService<A> and IGrpcService<B> produces two
                    // entries, each wrapping the same builder instance.
                    this.Implementors[mustImplementType.FullName] = new CachedImplementor(grpcServiceBuilder);
                }
            }
        }

        private static async Task<string> ExtractValueOfTaskOfT(Task task)
        {
            // The task is awaited first, so a faulted task throws here before Result is read.
            await task;
            var resultProperty = task.GetType().GetProperty("Result");
            // When the runtime task type has no Result property, an empty string is returned
            // instead of JSON.
            if (resultProperty == null)
            {
                return string.Empty; //NOT task of any type!
            }

            return JsonConvert.SerializeObject(resultProperty.GetValue(task));
        }

        private static (string interfaceName, string invocationPath) MethodPathParse(string methodPath)
        {
            // Example: "Ns.IFoo:Bar" gives ("Ns.IFoo", "Bar"). Any parts after a second ':' are
            // dropped, so "a:b:c" gives ("a", "b").
            string[] ret = methodPath.Split(':');
            return (ret[0], ret[1]);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private GrpcRequestMessage GetRequestMessage(IpcRequest ipcRequest)
        {
            byte[] requestBytes = ipcRequest.Payload.Copy();
            var requestString = Encoding.UTF8.GetString(requestBytes);
            return JsonConvert.DeserializeObject<GrpcRequestMessage>(requestString);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private CachedImplementor GetImplementor(string interfaceName)
        {
            if (!this.Implementors.TryGetValue(interfaceName, out var implementor))
            {
                // Unknown interfaces are reported as MethodNotFoundOnServer, and that code reaches
                // the client unchanged through the MelranexClientGrpcException catch.
                throw new MelranexClientGrpcException("Interface: '" + interfaceName + "' is NOT IMPLEMENTED on server", ErrorCode.MethodNotFoundOnServer);
            }

            return implementor;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
        private Task<string> GetResultValue(object resultData)
        {
            // Example: a Task<string> finishing with ok yields "\"ok\"" (a JSON string), and a
            // plain int 5 yields "5". The client side deserializes this JSON into the expected
            // type.
            if (resultData is Task task)
            {
                return ExtractValueOfTaskOfT(task);
            }
            else
            {
                return JsonConvert.SerializeObject(resultData).AsTask();
            }
        }

        private static IpcResponse WrapException(MelranexClientGrpcException exception)
        {
            return new IpcResponse()
            {
                Response = exception.Message.Utf8StringToBytes(),
                ErrorCode = exception.Code
            };
        }

        private static IpcResponse WrapException(Exception exception)
        {
            string type = exception.GetType().FullName;
            string message = exception.Message;
            string stackTrace = exception.StackTrace;
            // Example: System.InvalidOperationException:'bad state'. followed by a line break,
            // StackTrace:, another line break, and the stack text.
            string response = type + ":'" + message + "'.\nStackTrace:\n" + stackTrace;
            return new IpcResponse()
            {
                Response = response.Utf8StringToBytes(),
                ErrorCode = ErrorCode.General
            };
        }

        /// <summary>
        /// Keyed by the static TInterface, not by the instance's runtime type. Returns this so
        /// registrations can be chained.
        /// </summary>
        public ChainableRoutingIpcServer RegisterService<TInterface>(TInterface instance)
        {
            IpcGil.Run(() =>
            {
                GrpcRoutedValidators.IsCompatibleGrpcServerImplementation(typeof(TInterface), instance);
                var fullName = typeof(TInterface).FullName;
                IpcLogger.GetLogger(this).Debug("Registering routing service implementor for `" + fullName + "`");
                this.Implementors[fullName] = new CachedImplementor(instance);
            });

            return this;
        }
    }
}
