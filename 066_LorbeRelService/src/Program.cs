using System;
using System.Reflection;
using Liberation.ServiceProcess;
using LorbeRel.Service.Configuration;
using LorbeRel.Service.Logging;
using LorbeRel.Startup;

namespace LorbeRel.Service;

/// <summary>
/// The service's start: console mode from the command line (Enter stops it), service mode under
/// the Windows service manager; --install, --uninstall, --start and --restart as 049 handles them.
/// </summary>
internal static class Program
{
    public static void Main(string[] args)
    {
        ServiceHostRunner.Run(args, host =>
        {
            host.UseAssemblyInfoForServiceInfo(Assembly.GetEntryAssembly(), Environment.ProcessPath);
            host.StartAutomatically();
            host.RunAsLocalSystem();
            host.EnableConsoleMode();
            host.Service<ServiceHost>(service =>
            {
                service.ConstructUsing(() => new ServiceHost());
                service.OnStart(s => s.Start());
                service.OnStop(s => s.Stop());
                service.OnException(e => Console.Error.WriteLine(e));
            });
        });
    }
}

/// <summary>
/// Builds the container and runs the service it holds.
/// </summary>
internal sealed class ServiceHost
{
    private MelranexContainer _container;
    private Service _service;

    public Service Service => _service;

    public void Start()
    {
        _container = ServiceContainerBuilder.Build(ServiceLoggingConfigurator.CreateConfiguration(isQa: false));
        _service = _container.ResolveWithoutLifeTimeScope<Service>();
        _service.Start().GetAwaiter().GetResult();
        Console.WriteLine("IPC channel: " + _service.Channel);
    }

    public void Stop()
    {
        _service?.Stop();
        _container?.Dispose();
    }
}
