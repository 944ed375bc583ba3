using System;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Interfaces.Instrumentation;

namespace LorbeRel.Infrastructure.Instrumentation;

/// <summary>
/// The process's environment variables and the Windows build number.
/// </summary>
public class EnvironmentFacade : IEnvironmentFacade
{
    private readonly ILogger _logger;

    public EnvironmentFacade(ILogger<EnvironmentFacade> logger)
    {
        _logger = logger;
    }

    public virtual string GetVariable(string variableName)
    {
        var value = Environment.GetEnvironmentVariable(variableName);
        _logger.LogDebug("Querying environment variable: {key} = {value}", variableName, value);
        return value;
    }

    public int WindowsBuildNumber => Environment.OSVersion.Version.Build;
}
