/*
 * Resolves environment variables for the machine's Windows users instead of for the process.
 * GetVariable collects the SIDs of all users from the user repository and asks the registry facade
 * for the variable's value across those SIDs. It logs the lookup at debug level.
 */
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Interfaces.WindowsRegistry;
using LorbeRel.Infrastructure.Instrumentation;
using LorbeRel.Infrastructure.WindowsRegistry;

namespace LorbeRel.Service.Instrumentation;

public class ServiceEnvironmentFacade : EnvironmentFacade
{
    private readonly ILogger _log;

    private readonly IRegistryFacade _registryFacade;
    private readonly IWindowsUserRepository _windowsUserRepository;

    public ServiceEnvironmentFacade(
        IWindowsUserRepository windowsUserRepository,
        IRegistryFacade registryFacade,
        ILogger<ServiceEnvironmentFacade> logger) : base(logger)
    {
        _windowsUserRepository = windowsUserRepository;
        _registryFacade = registryFacade;
        _log = logger;
    }

    public override string GetVariable(string variableName)
    {
        string[] usersSIDs = _windowsUserRepository.GetAllWindowsUsersSIDs();
        string environmentVariable = _registryFacade.GetEnvironmentVariableForUsers(variableName, usersSIDs);
        // The SID list is logged with the value, so a surprising result can be traced to the users
        // that were queried.
        _log.LogDebug("Querying environment variable for users [{users}]: {key} = {value}",
            usersSIDs, variableName, environmentVariable);

        return environmentVariable;
    }
}
