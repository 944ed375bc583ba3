/*
 * Hosts the gRPC endpoint. The five injected service implementations are bound onto one Grpc.Core
 * Server that listens on localhost port 16421. The server is built lazily: the Server property
 * calls Create on first access, so Start and Stop work whether or not Create ran first. Start logs
 * any failure and sends it to crash reporting instead of throwing. Stop blocks until the server
 * has been killed.
 */
using System;
using System.IO;
using Grpc.Core;
using gRPCContracts;
using Melranex.Communication.Ipc;
using ThreatProtectionService.Api.ServerImplementations;
using ThreatProtectionService.Core.Interfaces.CrashReporting;
using ThreatProtectionService.Core.Interfaces.gRPC;
using NLog;

namespace ThreatProtectionService.Api
{
    public class GrpcServer : IGrpcServer
    {
        private readonly ILogger _logger;

        private readonly UrlProtectionServer _urlProtectionServer;
        private readonly FileProtectionServer _fileProtectionServer;
        private readonly SettingsServer _settingsServer;
        private readonly WinServiceManagerServer _winServiceManagerServer;
        private readonly UtilitiesServer _utilitiesServer;
        private readonly ICrashReporting _crashReporting;
        private Server _server;

        public GrpcServer(
            ILogger logger,
            UrlProtectionServer urlProtectionServer,
            FileProtectionServer fileProtectionServer,
            SettingsServer settingsServer,
            WinServiceManagerServer winServiceManagerServer,
            UtilitiesServer utilitiesServer,
            ICrashReporting crashReporting
        )
        {
            _urlProtectionServer = urlProtectionServer;
            _fileProtectionServer = fileProtectionServer;
            _settingsServer = settingsServer;
            _winServiceManagerServer = winServiceManagerServer;
            _utilitiesServer = utilitiesServer;
            _logger = logger;
            _crashReporting = crashReporting;
        }
        
        /// <summary>
        /// A null _server means Create has not run yet. Calling Create directly a second time
        /// replaces _server with a new instance that has not been started.
        /// </summary>
        protected Server Server
        {
            get
            {
                if (_server == null)
                {
                    Create();
                }
                return _server;
            }
        }

        public void Create()
        {
            _logger.Info("Creating gRPC server");
            _server = new Server();
            _server.Services.Add(UrlProtection.BindService(_urlProtectionServer));
            _server.Services.Add(FileProtection.BindService(_fileProtectionServer));
            _server.Services.Add(Settings.BindService(_settingsServer));
            _server.Services.Add(WinServiceManager.BindService(_winServiceManagerServer));
            _server.Services.Add(Utilities.BindService(_utilitiesServer));
            // Binds to the localhost name with no transport credentials, so clients on this
            // machine connect over unencrypted channels.
            _server.Ports.Add(new ServerPort("localhost", 16421, ServerCredentials.Insecure));
        }

        public void Start()
        {
            try
            {
                _logger.Info("Starting gRPC server");
                Server.Start();
            }
            catch (IOException ex)
            {
                // Both branches log and report in the same way and differ only in the log text.
                // Neither rethrows, so Start returns normally after a failed start and the caller
                // gets no exception.
                _logger.Error(ex, "Failed to start gRPC server");
                _crashReporting?.SendException(ex);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Error");
                _crashReporting?.SendException(ex);
            }
        }

        public void Stop()
        {
            _logger.Info("Stopping gRPC server");
            // KillAsync cancels in-flight calls, including open server streams, while shutting
            // down. Wait blocks this thread until that finishes. If no server was ever created,
            // the property creates one just so it can be killed.
            Server.KillAsync().Wait();
        }
    }
}
