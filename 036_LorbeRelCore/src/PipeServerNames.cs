using Melranex.Communication.Pipes;

namespace LorbeRel.Core
{
    /// <summary>
    /// Every base name shares PipesPrefix, so all pipes sit under one versioned namespace; changing
    /// the prefix renames every pipe at once, and both ends must agree.
    /// </summary>
    public static class PipeServerNames
    {
        /// <summary>
        /// Service pipe client-server model naming supports secured pipes called by LorbeRelService and available at
        /// "\\&lt;server&gt;\Pipe\&lt;PipehBaseName&gt;\server". 
        /// Server side app counterpart and service caller both are opening, binding and listening to the client pipe.
        /// </summary>
        public const string WindowsServiceServerCapabilities = "LorbeRelService";

        /// <summary>
        /// The base name used to build the full "\\&lt;server&gt;\Pipe\" prefix path.
        /// Service client-server model LorbeRelService Server listens for connection at "\\.\Pipe\brarevan\v1\LorbeRelService\Server".
        /// </summary>
        public static string WindowsServiceServerBaseName => PipesPrefix + WindowsServiceServerCapabilities + "\\Server";

        /// <summary>
        /// Declared after the properties that use it, which is fine because a const is resolved
        /// when the code is compiled, not in declaration order.
        /// </summary>
        private const string PipesPrefix = "brarevan\\v1\\";

        /// <summary>
        /// App client-server model supports secured pipes called by BridaLia and available at
        /// "\\&lt;server&gt;\Pipe\&lt;PipehBaseName&gt;\server". 
        /// Server side app is opening, binding and listening to the client pipe.
        /// Windows side application caller is connecting to remote server pipe.
        /// </summary>
        public static PipePublicName BridaLiaServer => new(BridaLiaServerBaseName);

        /// <summary>
        /// The base name used to create a secured pipe as sender LorbeRelService
        /// </summary>
        public static string BridaLiaServerBaseNameSelf => PipesPrefix + "BridaLia" + "\\Self";

        /// <summary>
        /// The base name used to create a secured pipe as receiver LorbeRel Client application.
        /// </summary>
        public static string BridaLiaServerBaseName => PipesPrefix + "BridaLia" + "\\Server";

        /// <summary>
        /// Each access builds a new PipePublicName from the current base name, so no instance is
        /// shared between callers.
        /// </summary>
        public static PipePublicName LorbeRelServiceServer => new(WindowsServiceServerBaseName);

        /// <summary>
        /// The base name for threat protection service to be used by the bridalia.
        /// </summary>
        public static string ThreatProtectionServiceServerBaseName => PipesPrefix + "ThreatProtectionService\\Server";

        /// <summary>
        /// Threat protection uses the same prefix and "\Server" suffix as the other servers; the
        /// result is "brarevan\v1\ThreatProtectionService\Server".
        /// </summary>
        public static PipePublicName ThreatProtectionServiceServer => new(ThreatProtectionServiceServerBaseName);
    }
}
