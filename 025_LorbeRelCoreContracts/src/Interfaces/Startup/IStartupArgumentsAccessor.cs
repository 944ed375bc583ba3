/*
 * Exposes first-launch and current arguments, the deep link, raw command-line strings, and
 * initialization and restart flags.
 */
namespace LorbeRel.Core.Contracts.Interfaces.Startup;

public interface IStartupArgumentsAccessor
{
    IStartupArgs InitialLaunchArguments { get; }

    IStartupArgs Arguments { get; }

    string? Deeplink { get; }

    bool IsInitialized { get; }

    bool IsRestarted { get; }

    string[] ArgumentsCommandLine { get; }
}
