using LorbeRel.Core.Contracts.Interfaces.Startup;

namespace LorbeRel.Launch
{
    /// <summary>
    /// The launch arguments AppModule parses once at start, for the startup steps and handlers.
    /// </summary>
    public class StartupArgumentsAccessor : IStartupArgumentsAccessor
    {
        public StartupArgumentsAccessor(StartupArgs arguments, string[] argumentsCommandLine)
        {
            InitialLaunchArguments = arguments;
            Arguments = arguments;
            ArgumentsCommandLine = argumentsCommandLine;
        }

        public IStartupArgs InitialLaunchArguments { get; }

        public IStartupArgs Arguments { get; }

        public string Deeplink => Arguments.DeepLink;

        public bool IsInitialized => true;

        public bool IsRestarted => Arguments.WasRestarted;

        public string[] ArgumentsCommandLine { get; }
    }
}
