namespace LorbeRel.Service.HealthCheck
{
    /// <summary>
    /// Windows service install and control operations, each addressed by service name.
    /// </summary>
    public interface IServiceInstaller
    {
        void Uninstall(string serviceName);
        bool ServiceIsInstalled(string serviceName);
        void Install(string serviceName, string displayName, string fileName, string group, bool autoStart);
        /// <summary>
        /// Takes the same arguments as Install, so both must change together if the install options
        /// grow.
        /// </summary>
        void InstallAndStart(string serviceName, string displayName, string fileName, string group, bool autoStart);
        void StartService(string serviceName);
        void StopService(string serviceName);
        /// <summary>
        /// Returns a bool, unlike the other void operations, so callers must check it for success.
        /// </summary>
        bool ChangeServiceFilePath(string serviceName, string filePath);
        /// <summary>
        /// NotFound means the service is not installed; Unknown means its status could not be
        /// determined.
        /// </summary>
        ServiceState GetServiceStatus(string serviceName);
    }

    //
    // Summary:
    //     Various lifecycle states of the Windows services.
    public enum ServiceState
    {
        //
        // Summary:
        //     The needed information to determine the status of a service is unavailable.
        Unknown = -1,
        //
        // Summary:
        //     The service is not installed.
        NotFound = 0,
        //
        // Summary:
        //     No request has been made to start nor stop the service.
        Stopped = 1,
        //
        // Summary:
        //     A request has been made to start the service.
        StartPending = 2,
        //
        // Summary:
        //     A request has been made to stop the service, but has not completed yet.
        StopPending = 3,
        //
        // Summary:
        //     A request has been made to start the service; it has completed successfully and
        //     is running.
        Running = 4,
        //
        // Summary:
        //     A request has been made to resume the service, but has not completed yet.
        ContinuePending = 5,
        //
        // Summary:
        //     A request has been made to pause the service, but has not completed yet.
        PausePending = 6,
        //
        // Summary:
        //     A request has been made to pause the service, and the service is paused.
        Paused = 7,
    }
}
