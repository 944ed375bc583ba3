/*
 * Acts as the dynamic object behind a proxy for interface T. Each member call becomes an
 * IpcRequest whose Method is the interface's full name and the member name joined by a colon. Its
 * payload is a JSON GrpcRequestMessage holding each argument as a JSON string, and its headers
 * merge the instance headers with the call headers. The request goes to the chain head, and the
 * member's return type picks the path: Task<V> and Task run through ChainableTaskMapper, while any
 * other type blocks, checks for a server exception and deserializes the UTF-8 JSON body.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Reflection;
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Annotations.Logging;
using Melranex.Communication.Ipc.Chaining.Interfaces;
using Melranex.Communication.Ipc.Chaining.Routing.Utils;
using Melranex.Communication.Ipc.Core.Data;
using Melranex.Communication.Ipc.Core.Utils;
using Melranex.Communication.Ipc.Routing.Client.Internal;
using Melranex.Communication.Ipc.Routing.Common;
using Melranex.Communication.Ipc.Utilities;

namespace Melranex.Communication.Ipc.Chaining.Routing.Client
{
  /// <inheritdoc />
  public class ChainableRoutingClientInterface<T> : InterfaceBase<T>
  {
    /// <summary>
    /// Chain head shared by every call this object makes; it is fixed at construction.
    /// </summary>
    internal readonly ITerminal Terminal;


    /// <summary>
    /// Copied into a new dictionary for each request, so changing it later does not alter requests
    /// already built.
    /// </summary>
    public Dictionary<string, string> Headers { get; internal set; } = new Dictionary<string, string>();
    protected readonly string TypeName;

    internal ChainableRoutingClientInterface(ITerminal ipcClient)
    {
      TypeName = typeof(T).FullName;
      Terminal = ipcClient;
    }

    /// <summary>
    ///   Executes the request and will insert the result inside the parameter result.
    /// </summary>
    /// <remarks>Expecting return type to be Task{V}</remarks>
    protected void InvokeTaskOfT(
        ITerminal ipcClient, Type returnType, IpcRequest basicMessage, out object result)
    {
      var responseTask = ipcClient.ExecuteRequestAsync(basicMessage);
      // For a return type of Task<int>, innerType is int, and the mapper's generic method is
      // closed over int so that the returned task carries an int.
      var innerType = returnType.GetGenericArguments()[0];
      var resultTask =
          ChainableTaskMapper.MapTaskOfTMethod.Value.MakeGenericMethod(innerType)
                             .Invoke(this, new object[] { responseTask, basicMessage }) as Task;

      result = resultTask;
    }

    /// <summary>
    ///   Executes the request and will insert the result inside the parameter result.
    /// </summary>
    /// <remarks>Expecting return type to be Task</remarks>
    protected void InvokeTask(ITerminal ipcClient, IpcRequest basicMessage, out object result)
    {
      var responseTask = ipcClient.ExecuteRequestAsync(basicMessage);
      result = ChainableTaskMapper.MapTaskMethod.Value.Invoke(this, new object[] { responseTask, basicMessage }) as Task;
    }

    private static (string typeName, string method) GetCallInfoFromIpcRequest(IpcRequest ipcRequest)
    {
      // A Method such as "Ns.IFoo:Bar" splits into ("Ns.IFoo", "Bar"); any parts after a second
      // colon are ignored.
      var infoSplit = ipcRequest.Method.Split(new[] { ':' });
      var typeName = infoSplit[0];
      var method = infoSplit[1];
      return (typeName, method);
    }

    public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
    {
      var binderName = binder.Name;

      var basicMessage = BuildRequestMessage(TypeName, binderName, args);
      var returnType = GetMethodReturnType(binderName);
      return TryInvokeMember(returnType, basicMessage, Terminal, args, out result);
    }

    protected bool TryInvokeMember(
        Type returnType,
        IpcRequest basicMessage,
        ITerminal ipcClient,
        object[] args,
        out object result)
    {
      // Task<V> is handled without the wrapping used for Task below, so a synchronous failure
      // while starting the call propagates as thrown.
      if (returnType.IsGenericType
          && returnType.GetGenericTypeDefinition() == typeof(Task<>))
      {
        InvokeTaskOfT(ipcClient, returnType, basicMessage, out result);
        return true;
      }

      if (returnType == typeof(Task))
      {
        // Only failures raised while starting the call are caught here; a failure inside the
        // returned task surfaces when it is awaited. Exceptions from the mapper come through
        // MethodInfo.Invoke wrapped in TargetInvocationException, so they land in the general
        // branch.
        try
        {
          InvokeTask(ipcClient, basicMessage, out result);
        }
        catch (MelranexClientGrpcException)
        {
          // Existing gRPC exceptions pass unchanged. Anything else is logged and wrapped with
          // ErrorCode.Unknown, keeping the original as the inner exception.
          throw;
        }
        catch (Exception e)
        {
          this.GetLogger().Error($"Unhandled exception `{e.GetType().Name} has occurred while executing request: `{e.Message}`.",
                                 function: nameof(TryInvokeMember));
          throw new MelranexClientGrpcException(e.Message, ErrorCode.Unknown, e);
        }

        return true;
      }

      // Every other return type takes the blocking path on the calling thread.
      var response = InvokeWithResponse(basicMessage, ipcClient);

      var resultString = DataSerializer.BytesToUtf8String(response.Response);
      LogCallResult(basicMessage, resultString, args);

      result = DataSerializer.DeserializeToType(resultString, returnType);
      return true;
    }

    private static void LogCallResult(IpcRequest basicMessage, string resultString, object[] args)
    {
      // Argument JSON and method splitting are skipped unless Trace logging is on.
      if (!IpcLogger.ShouldLog(LogLevel.Trace))
      {
        return;
      }

      var argsJson = args.ToJsonStrArray();
      var callInfo = GetCallInfoFromIpcRequest(basicMessage);
      GrpcLogUtils.LogCallOnMethodWithResult(argsJson, callInfo.typeName, callInfo.method, resultString, isAQueryCall: true);
    }

    protected IpcResponse InvokeWithResponse(IpcRequest basicMessage, ITerminal ipcClient)
    {
      IpcResponse response;
      try
      {
        response = ipcClient.ExecuteRequest(basicMessage);
      }
      catch (MelranexClientGrpcException)
      {
        throw;
      }
      catch (Exception e)
      {
        this.GetLogger().Error($"Unhandled exception `{e.GetType().Name} has occurred while executing request: `{e.Message}`.",
                                function: nameof(InvokeWithResponse));
        throw new MelranexClientGrpcException(e.Message, ErrorCode.Unknown, e);
      }

      // Runs only after the transport call has returned. It is virtual so subclasses can change
      // how a response is checked.
      PropagateOfServerException(response);

      return response;
    }

    protected virtual void PropagateOfServerException(IpcResponse response)
    {
      ChainableTaskMapper.PropagateOfServerException(response);
    }

    protected IpcRequest BuildRequestMessage(string interfaceName, string methodName, object[] args)
    {
      return BuildRequestMessage(interfaceName, methodName, args, Headers);
    }

    protected IpcRequest BuildRequestMessage(string interfaceName, string methodName, object[] args, Dictionary<string, string> callHeaders)
    {
      var headers = BuildRequestHeaders(callHeaders);
      var argsStr = args.ToJsonStrArray();
      var request = new GrpcRequestMessage { Arguments = argsStr };

      var payloadBytes = request.SerializeObjectJsonBytes();
      return BuildRequestMessagePayload(interfaceName, methodName, payloadBytes, headers);
    }

    /// <summary>
    /// Instance headers are copied first with Add, then each call header is applied through
    /// AddOrUpdate. The capacity is the sum of both counts, which is enough even when no key is
    /// shared.
    /// </summary>
    protected Dictionary<string, string> BuildRequestHeaders(Dictionary<string, string> callHeaders)
    {
      var headers = new Dictionary<string, string>(
                          Headers.Count + callHeaders.Count);
      foreach (var header in Headers)
      {
        headers.Add(header.Key, header.Value);
      }

      foreach (var callHeader in callHeaders)
      {
        headers.AddOrUpdate(callHeader);
      }

      return headers;
    }

    protected static IpcRequest BuildRequestMessagePayload(string interfaceName, string methodName, byte[] payload,
        Dictionary<string, string> headers)
    {
      // The Method string built here is the one GetCallInfoFromIpcRequest later splits on the
      // colon.
      var request = new IpcRequest
      {
          Method = interfaceName + ":" + methodName,
          Payload = payload.Copy(),
          Headers = headers
      };

      return request;
    }
  }
}
