namespace Melranex.Communication.Ipc.Annotations
{
    /// <summary>
    /// Process-wide IPC settings.
    /// </summary>
    public class IpcOptions
    {
        public static IpcOptions Instance { get; } = new IpcOptions();

        /// <summary>
        /// Glob of the pipe names the pipe watchers look at.
        /// </summary>
        public string PipesPattern { get; set; } = "*";
    }
}
