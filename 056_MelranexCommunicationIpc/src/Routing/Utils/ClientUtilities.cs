using System;
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Routing.Client;

namespace Melranex.Communication.Ipc.Routing.Utils
{
    using Melranex.Communication.Ipc.Annotations.Utilities;

    using ImpromptuInterface;

    /// <summary>
    /// This class provides utility functions for using the MelranexGrpcClient as proxy to a remote target.
    /// Certain code constructs used in this class may not be detectable by the AOT compiler.
    /// Anything passed on as type parameter T must therefore be preserved and accessible.
    /// The concrete requirement is to make sure to preserve any implementation of the <see cref="IMelranexGrpcPreserved"/>
    /// interface.
    /// This is typically achieved by using a LinkDescription.xml file. See Mono.Linker documentation for more details.
    /// </summary>
    public static class ClientUtilities
    {
        /// <summary>
        /// Detects whether the channel is available for use. Scans all available channels for a channel with the
        /// name of the passed client object's channel name. Can return true even though it was another object that
        /// made the channel available, as long as the name is the same.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="clientObj"></param>
        /// <returns></returns>
        /// <exception cref="MelranexClientGrpcException"> Thrown if clientObj is not a valid client </exception>
        public static bool ClientChannelExists<T>( T clientObj )
        {
            return ChannelUtilities.Exists(GetClientChannelName(clientObj));
        }

        /// <summary>
        /// Gets the name of the channel the passed client object is currently bound to.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="clientObj"></param>
        /// <returns></returns>
        /// <exception cref="MelranexClientGrpcException"> Thrown if clientObj is not a valid client </exception>
        public static string GetClientChannelName<T>( T clientObj )
        {
            return GetClientInterface(clientObj).IpcClient.CurrentChannel;
        }

        /// <summary>
        /// Extracts the MelranexGrpcClient proxy object from a client object, useful if you need access to
        /// the methods and properties provided by MelranexGrpcClient.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="clientObj"></param>
        /// <returns></returns>
        /// <exception cref="MelranexClientGrpcException"> Thrown if clientObj is not a valid client </exception>
        public static ClientInterface<T> GetClientInterface<T>( T clientObj )
        {
            // Only objects produced as ImpromptuInterface proxies carry the wrapped client, so
            // anything else is rejected before the dynamic access.
            var proxy = clientObj as IActLikeProxy;
            if( proxy == null )
                throw new MelranexClientGrpcException( "Referenced is not a client" );

            try
                {
                // The proxy's original object is assigned dynamically, so a failing conversion to
                // ClientInterface<T> surfaces at runtime and is rewrapped below with the reason.
                dynamic targetObj = proxy.Original;
                return targetObj;
            }
            catch(Exception e)
            {
                // Only the message of the inner exception is kept; its type and stack trace are
                // dropped.
                throw new MelranexClientGrpcException( "Cannot extract client. Reason: " + e.Message );
            }
        }

        /// <summary>
        /// Creates a new client targeting a specific channel if it exists.
        /// Typically used to create a client that targets a client that a server has connected to...
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="channelName"></param>
        /// <returns></returns>
        public static T ChannelToClient<T>( string channelName ) where T : class
        {
            // No existence check is made here, so a missing channel only shows up when a call
            // through the returned client is made.
            var xmlClient = new MelranexGrpcClientRouter( channelName );
            return xmlClient.Get<T>();
        }

        /// <summary>
        /// Creates a new client targeting a specific channel if it exists and is a MelranexIpcChainedServer.
        /// Typically used to create a client that targets a server chain.
        /// </summary>
        /// <typeparam name="T">The remote interface type that you wish to create a client for.</typeparam>
        /// <param name="channelName">The chained channel name to use for routing. This is the channel name provided to the MelranexGrpcServer.AddServer method together with the chained server instance.</param>
        /// <returns>A client implementing the remote interface T or null if no channel of the specified name exists.</returns>
        public static T ChainedIpcClient<T>( string channelName ) where T : class
        {
            // Checking first lets callers get null for a missing channel instead of a client whose
            // calls would fail later.
            if( !Melranex.Communication.Ipc.Annotations.Utilities.ChannelUtilities.Exists( channelName ) )
                return null;

            MelranexIpcChainedClient chainedClient = new MelranexIpcChainedClient( channelName );
            return chainedClient.Get<T>();
        }

        /// <summary>
        ///  Ping a channel name to detect if the channel's server is listening for events or not on a particular channel.
        /// </summary>
        /// <param name="channelName">The channel name to ping.</param>
        /// <returns>Return true if the ping succeed. Otherwise return false.</returns>
        public static async Task<bool> PingChannel( string channelName )
        {
            // An absent channel is reported as false without creating a client or making a remote
            // call.
            bool channelExist = ChannelUtilities.Exists(channelName);
            if( !channelExist )
                return false;

            var client = ChannelToClient<IMelranexGrpcServerInfo>(channelName);
            try
            {
                // Any failure of the remote call, including transport errors, counts as a failed
                // ping rather than propagating.
                var serverInfo = await client.Ping();
                // A server that answers with an empty or null string is treated as not listening.
                return !string.IsNullOrEmpty(serverInfo);
            }
            catch
            {
                return false;
            }
        }
    }
}
