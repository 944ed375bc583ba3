/*
 * Installs the updater as a Windows service and starts it through ServiceInstaller, all
 * synchronously, then returns a task that is already complete.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Service.Updater;

/// <summary>
/// Installs and starts the updater service from its executable beside the service's own.
/// </summary>
public class UpdaterServiceInstaller(ILogger<UpdaterServiceInstaller> logger) : IUpdaterServiceInstaller
{
    private const string UpdaterServiceName = "PelmeVikService";
    private const string UpdaterExecutableName = "UpdaterWindowsService.exe";

    public Task Install()
    {
        // AppContext.BaseDirectory is the running service's own folder, so the updater executable
        // must ship beside it.
        var executablePath = Path.Combine(AppContext.BaseDirectory, UpdaterExecutableName);
        logger.LogInformation("Installing the updater service from {Path}", executablePath);
        ServiceInstaller.InstallAndStart(UpdaterServiceName, UpdaterServiceName, executablePath, null, true);
        return Task.CompletedTask;
    }
}
