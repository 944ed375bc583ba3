using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Liberation.Network.Firewall;
using LorbeRel.Core.Interfaces.ErrorHandling;

namespace LorbeRel.Service.Meshnet;

/// <summary>
/// Logs and reports the errors a firewall call collected, each one under the caller's message.
/// </summary>
public static class FirewallExceptionsReporter
{
    public static async Task Report(ILogger logger, ICrashReporting crashReporting, string message, IList<Exception> exceptions)
    {
        foreach (var exception in exceptions.ToArray())
        {
            logger.LogError(exception, "{message}", message);
            await crashReporting.SendException(new FirewallException($"{message}: {exception.Message}", exception));
        }
    }
}
