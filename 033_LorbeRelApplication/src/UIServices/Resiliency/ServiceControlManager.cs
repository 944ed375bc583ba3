/*
 * Checks a service's current status, starts or restarts it, and then waits up to thirty seconds
 * for it to report Running. TryStart does nothing and reports success when the service is already
 * running. TryRestart does nothing and reports success when the service is not running.
 */
using System;
using System.ServiceProcess;
using System.Threading.Tasks;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.Resiliency;

namespace LorbeRel.Application.UIServices.Resiliency;

/// <summary>
/// This class provides functionality to control internal services
/// </summary>
public sealed class ServiceControlManager : IServiceControlManager
{
    private readonly ILifeCycleManager _lifeCycleManager;
    private readonly IServiceController _serviceController;
    private readonly TimeSpan _serviceStartTimeout;

    // ReSharper disable once ConvertToPrimaryConstructor
    public ServiceControlManager(ILifeCycleManager lifeCycleManager, IServiceController serviceController)
    {
        _lifeCycleManager = lifeCycleManager;
        _serviceController = serviceController;
        // This timeout bounds each wait for Running. A service that gets there later still counts
        // as a failed start or restart.
        _serviceStartTimeout = TimeSpan.FromSeconds(30);
    }

    public async Task<bool> TryRestart()
    {
        if (_serviceController.GetServiceStatus().IsRunning() is false)
        {
            return true;
        }

        // The restart is requested through the life-cycle manager, but the result comes only from
        // polling the status.
        await _lifeCycleManager.RestartService();
        return await _serviceController.WaitForServiceStatus(ServiceControllerStatus.Running,
            _serviceStartTimeout);
    }

    public async Task<bool> TryStart()
    {
        if (_serviceController.GetServiceStatus().IsRunning())
        {
            return true;
        }

        _serviceController.StartService();
        return await _serviceController.WaitForServiceStatus(ServiceControllerStatus.Running,
            _serviceStartTimeout);
    }
}
