using System;
using System.IO.Pipes;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using GrpcDotNetNamedPipes;
using Melranex.Communication.Ipc.Annotations.Logging;
using Melranex.Communication.Ipc.Annotations.Utilities;
using Melranex.Communication.Ipc.Core.Utils;

namespace Melranex.Communication.Ipc.Core.Internal
{
    internal class SecureNamedPipeServer : NamedPipeServer
    {
        private readonly ValidationProcessPipeCache _pipeCache = new ValidationProcessPipeCache(null);

        /// <summary>
        /// This event is dispatched when a client connects, giving the chance to cancel the connection
        /// to reject clients.
        /// </summary>
        public event EventHandler<SecureNamedPipeServerClientConnectedArgs> ClientConnected;

        protected override async Task HandleConnection(NamedPipeServerStream pipeStream, CancellationToken ct)
        {
            if (!VerifyConnectingClient(pipeStream))
            {
                return;
            }

            await base.HandleConnection(pipeStream, ct);
        }

        public SecureNamedPipeServer(string pipeName) : this(pipeName, CreateDefaultPipeOptions())
        {
        }

        public SecureNamedPipeServer(string pipeName, int threadPoolSize) : this(pipeName, CreateDefaultPipeOptions(), threadPoolSize)
        {
        }

        public SecureNamedPipeServer(string pipeName, NamedPipeServerOptions options) : base(pipeName, options)
        {
        }

        public SecureNamedPipeServer(string pipeName, NamedPipeServerOptions options, int threadPoolSize) : base(pipeName, options, threadPoolSize)
        {
        }

        /// <summary>
        /// Creates a default pipe options with standard Windows security options.
        /// </summary>
        /// <returns></returns>
        private static NamedPipeServerOptions CreateDefaultPipeOptions()
        {
            var options = new NamedPipeServerOptions
            {
                PipeSecurity = new PipeSecurity()
            };

            // Deny the Network Service account read and write access to the named pipe.
            var networkSid = new SecurityIdentifier(WellKnownSidType.NetworkServiceSid, null);
            options.PipeSecurity.AddAccessRule(new PipeAccessRule(networkSid, PipeAccessRights.FullControl,
            AccessControlType.Deny));

            // Allow authenticated users to read and write to the pipe; deny built-in guests any access.
            var allowedAuthenticatedSid = new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid,
            null);
            var guestsId = new SecurityIdentifier(WellKnownSidType.BuiltinGuestsSid, null);
            options.PipeSecurity.AddAccessRule(new PipeAccessRule(allowedAuthenticatedSid,
                PipeAccessRights.ReadWrite, AccessControlType.Allow));

            options.PipeSecurity.AddAccessRule(new PipeAccessRule(guestsId,
                PipeAccessRights.FullControl, AccessControlType.Deny));

            // Allow the current owner full control over the named pipe.
            var currentIdentity = WindowsIdentity.GetCurrent();
            if (currentIdentity.Owner != null)
            {
                options.PipeSecurity.AddAccessRule(new PipeAccessRule(currentIdentity.Owner, PipeAccessRights.FullControl,
                AccessControlType.Allow));
            }

            return options;
        }

        /// <summary>
        /// Verifies a client connection with events provided by the server. Both process id and process path
        /// are passed to the subscribers, which decide whether the connection is allowed.
        /// </summary>
        /// <param name="pipeStream"></param>
        /// <returns></returns>
        private bool VerifyConnectingClient(NamedPipeServerStream pipeStream)
        {
            var pid = 0;
            try
            {
                pid = PipeTools.GetNamedPipeClientProcessId(pipeStream);
                if (pid == 0)
                {
                    throw new InvalidOperationException("Unable to find process id for the connecting client, aborting.");
                }

                return IpcGil.Get(() =>
                {
                    var clientPath = _pipeCache.GetClientName(pid, DateTime.UtcNow);
                    var eventArgs = new SecureNamedPipeServerClientConnectedArgs(pid, clientPath);
                    ClientConnected?.Invoke(this, eventArgs);
                    return eventArgs.AllowConnection;
                });
            }
            catch (Exception e)
            {
                IpcLogger.GetLogger(this).Error("Error while verifying incoming client connection.", e, "VerifyConnectingClient");
                return false;
            }
        }
    }

    internal class SecureNamedPipeServerClientConnectedArgs : EventArgs
    {
        internal SecureNamedPipeServerClientConnectedArgs(int pid, string clientPath)
        {
            Pid = pid;
            ClientPath = clientPath;
            AllowConnection = false;
        }

        public int Pid { get; }
        public string ClientPath { get; }
        public bool AllowConnection { get; set; }
    }
}
