/*
 * Waits for the service to crash and then compresses the dump it leaves. Execute enables local
 * dumps for the service executable and starts watching the dumps folder. It then has
 * ServiceStarter start the service or attach to it, and waits until a dump exists and the service
 * process has ended, or until the token is cancelled. A normal service exit does not end the wait
 * by itself.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Shared;

namespace LorbeRel.DiagnosticsTool.Logic.Dumps;

public class ServiceDumpStrategy
{
    private readonly DumpManager _dumpManager;
    private readonly DumpCompressionManager _compressor;
    private readonly ServiceStarter _starter;
    private readonly ILogger<ServiceDumpStrategy> _logger;
    private readonly string _serviceExeName;
    private readonly string _dumpsFolder;
    private readonly string _serviceName;

    public ServiceDumpStrategy(
        DumpManager dumpManager,
        DumpCompressionManager compressor,
        ServiceStarter starter,
        string serviceExeName,
        string dumpsFolder, ILogger<ServiceDumpStrategy> logger)
    {
        _dumpManager = dumpManager;
        _compressor = compressor;
        _starter = starter;
        _serviceExeName = serviceExeName;
        _dumpsFolder = dumpsFolder;
        _logger = logger;

        // The service name is the exe name without its extension, so "svc.exe" gives "svc".
        // ServiceStarter uses this name both to find the service and to find its process.
        _serviceName = Path.GetFileNameWithoutExtension(_serviceExeName);
    }

    public async Task Execute(CancellationToken token)
    {
        _dumpManager.EnableDumps(_serviceExeName, _dumpsFolder);

        _logger.LogInformation("Waiting until service dump is written");
        var serviceDump = _dumpManager.GetDumpFileAsync(_serviceExeName, _dumpsFolder, token);

        _logger.LogInformation("Starting service");
        var serviceStarter = _starter.StartAndWaitUntilExitAsync(_serviceName)
            .ContinueWith(t =>
                {
                    _logger.LogInformation("Service has exited");
                },
                TaskContinuationOptions.OnlyOnRanToCompletion);

        _logger.LogInformation("Waiting for action, that invokes service crash, then service dump will be created");

        await Task.WhenAny(
            Task.WhenAll(serviceDump, serviceStarter), 
            token.AsTask()
        );

        token.ThrowIfCancellationRequested();

        _logger.LogInformation("Done writing service dump file");

        // Without cancellation the WhenAll has finished, so Result does not block; a faulted dump
        // task rethrows here wrapped in AggregateException.
        var fileResult = serviceDump.Result;
        var zipFileLocation = System.IO.Path.ChangeExtension(fileResult.Path, "zip");

        await _compressor.CompressAsync(fileResult.Path, zipFileLocation, token);
    }
}
