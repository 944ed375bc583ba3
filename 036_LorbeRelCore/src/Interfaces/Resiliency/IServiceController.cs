/*
 * Declares control of one Windows service: start, stop, restart, awaiting a target status within a
 * timeout, and checks for silent start and administrator rights.
 */
using System.ServiceProcess;
using System.Threading.Tasks;
using LorbeRel.Core.Contracts.Models.Resiliency;

namespace LorbeRel.Core.Interfaces.Resiliency
{
    public interface IServiceController
    {
        void StartService();
        void StopService();
        void RestartService();
        Task<bool> WaitForServiceStatus(ServiceControllerStatus status, System.TimeSpan timeout);
        ServiceStatus GetServiceStatus();
        bool SilentStartAvailable();
        bool HasAdministratorRights();
    }
}
