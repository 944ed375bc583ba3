using System.Threading.Tasks;
using LorbeRel.Core.Contracts.Models.Resiliency;

namespace LorbeRel.Core.Interfaces.Resiliency
{
    /// <summary>
    /// What the app knows about the background service's health.
    /// </summary>
    public interface IServiceHealthChecker
    {
        /// <summary>
        /// The status from the latest check.
        /// </summary>
        ServiceStatus LastServiceStatus { get; }

        /// <summary>
        /// Set once the app's preferences have been pushed to the service.
        /// </summary>
        bool IsServiceConfigured { get; set; }

        /// <summary>
        /// Every channel is ready and the service is configured.
        /// </summary>
        bool IsServiceReady { get; }

        /// <summary>
        /// Set while the app itself restarts the service.
        /// </summary>
        bool ServiceIsRestarting { get; }

        Task<ServiceStatus> GetServiceStatus();

        Task UpdateServiceStatus(ServiceStatus newStatus, ServiceStatusTrigger trigger);
    }
}
