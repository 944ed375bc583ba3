// Several parts keep process-wide state (NLog's configuration, the IPC pipe options), so the test
// classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LorbeRel.Tests
{
    internal static class PrivateTempFolder
    {
        // Pipes are socket files in the temp folder, and the IPC discovery scans all of them: each run
        // keeps its own, so another process's pipes (or those a killed run left) are never scanned. The
        // updater's process (this assembly run as a program) keeps the folder of the run that starts it.
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Use()
        {
            if (System.Reflection.Assembly.GetEntryAssembly() != typeof(PrivateTempFolder).Assembly)
                Environment.SetEnvironmentVariable("TMPDIR", Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "lr" + Environment.ProcessId)).FullName + "/");
        }
    }
}
