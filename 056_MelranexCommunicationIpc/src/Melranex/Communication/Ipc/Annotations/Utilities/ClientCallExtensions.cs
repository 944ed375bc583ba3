using System;
using System.Linq;
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Annotations.Logging;
using Melranex.Communication.Ipc.Routing.Client;

namespace Melranex.Communication.Ipc.Annotations.Utilities
{
    /// <summary>
    /// Routing clients of named channels, and calls on them that do not throw.
    /// </summary>
    public static class ClientCallExtensions
    {
        public static T GetClientNamed<T>(this string channelName) where T : class =>
            new MelranexGrpcClientRouter(channelName).Get<T>();

        /// <summary>
        /// Clients of the channels whose pipe exists now.
        /// </summary>
        public static T[] GetImplementationsOfNamedChannels<T>(this string[] channelNames) where T : class =>
            channelNames.Where(ChannelUtilities.Exists).Select(GetClientNamed<T>).ToArray();

        public static async Task InvokeFuncSafe<T>(this T client, Func<T, Task> invoke)
        {
            try
            {
                await invoke(client);
            }
            catch (Exception e)
            {
                IpcLogger.IpcLog.Warning($"Call on {typeof(T).FullName} failed.", e, nameof(InvokeFuncSafe));
            }
        }

        public static Task InvokeAllFuncSafe<T>(this T[] clients, Func<T, Task> invoke) =>
            Task.WhenAll(clients.Select(c => c.InvokeFuncSafe(invoke)));

        /// <summary>
        /// The first client's answer; the default when there is no client or the call fails, with
        /// isServerException telling whether the failure came back from the IPC layer.
        /// </summary>
        public static async Task<(TResult result, bool isServerException)> ClientsInvokeFirstOrDefault<T, TResult>(
            this T[] clients, Func<T, Task<TResult>> invoke, TResult defaultResult)
        {
            if (clients.Length == 0)
            {
                return (defaultResult, false);
            }
            try
            {
                return (await invoke(clients[0]), false);
            }
            catch (MelranexClientGrpcException e)
            {
                IpcLogger.IpcLog.Warning($"Call on {typeof(T).FullName} failed.", e, nameof(ClientsInvokeFirstOrDefault));
                return (defaultResult, true);
            }
            catch (Exception e)
            {
                IpcLogger.IpcLog.Warning($"Call on {typeof(T).FullName} failed.", e, nameof(ClientsInvokeFirstOrDefault));
                return (defaultResult, false);
            }
        }
    }
}
