/*
 * Resets the application by stopping the app, OpenVPN, the main service and the PacketDivert
 * driver, then deleting local and common app data. After that it starts the driver, then the
 * service, and finally launches the app again. Only the two deletions are guarded, so an exception
 * from any shutdown or start call ends Execute early.
 */
using System;
using Liberation.Diagnostics.Internal.Reset;
using Liberation.Diagnostics.Logging;

namespace Liberation.Diagnostics
{
    public class AppReset
    {
        private readonly ILog _logger = LogProvider.GetCurrentClassLogger();
        private readonly AppShutdown _appShutdown;
        private readonly ServiceReset _serviceReset;
        private readonly OpenVpnShutdown _openVpnShutdown;
        private readonly ApplicationDataCleaner _appDataCleaner;

        public AppReset()
        {
            _appShutdown = new AppShutdown();
            _serviceReset = new ServiceReset();
            _openVpnShutdown = new OpenVpnShutdown();
            _appDataCleaner = new ApplicationDataCleaner();
        }

        public void Execute(string openVpnExeName, string appExeLocation, string appName, string serviceName, string packetDivertName)
        {
            _logger.Info("Shutting down app");
            _appShutdown.Shutdown(appName);

            _logger.Info("Shutting down OpenVPN");
            _openVpnShutdown.Shutdown(openVpnExeName);

            _logger.Info($"Shutting down service {serviceName}");
            // The flag is false for the ordinary service and true for the driver service on the
            // next call.
            _serviceReset.Shutdown(serviceName, false);

            _logger.Info("Stopping PacketDivert driver service");
            _serviceReset.Shutdown(packetDivertName, true);

            try
            {
                _logger.Info("Deleting app settings");
                // A failure here is only logged and the common-data deletion still runs, so the
                // restart steps are reached either way.
                _appDataCleaner.DeleteLocal(appName);
            }
            catch (Exception ex)
            {
                _logger.Error("Unable to remove app settings");
                _logger.Error(ex.Message);
            }

            try
            {
                _logger.Info("Deleting service settings");
                _appDataCleaner.DeleteCommon(appName);
            }
            catch (Exception ex)
            {
                _logger.Error("Unable to remove service settings");
                _logger.Error(ex.Message);
            }

            _logger.Info("Starting PacketDivert driver service");
            _serviceReset.Start(packetDivertName, true);

            _logger.Info($"Starting service {serviceName}");
            _serviceReset.Start(serviceName, false);

            _logger.Info("Starting app");
            // Launches the executable at the given path, last, once the driver and service have
            // been started again.
            System.Diagnostics.Process.Start(appExeLocation);
        }
    }
}
