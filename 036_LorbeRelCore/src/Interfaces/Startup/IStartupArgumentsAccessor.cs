/*
 * Exposes the initial and the current startup argument sets, the deep link, the raw command-line
 * strings, and the initialization and restart flags.
 */
namespace LorbeRel.Core.Interfaces.Startup
{
    public interface IStartupArgumentsAccessor
    {
        IStartupArgs InitialLaunchArguments { get; }
        IStartupArgs Arguments { get; }
        string Deeplink { get; }
        bool IsInitialized { get; }
        bool IsRestarted { get; }
        string[] ArgumentsCommandLine { get; }
    }
}
