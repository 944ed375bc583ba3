// Several parts keep process-wide state (NLog's configuration, the IPC pipe options), so the test
// classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LorbeRel.Tests
{
    internal static class PrivateTempFolder
    {
        private static FileStream? _machineLock;

        // Pipes are socket files in the temp folder, and the IPC discovery scans all of them: each run
        // keeps its own, so another process's pipes (or those a killed run left) are never scanned. The
        // per-user data folder (XDG_DATA_HOME, which the app's LocalAppData files such as the servers file
        // and the recents take once per process) is the run's own too, inside it, so no run reads what
        // another left there. The updater's process (this assembly run as a program) keeps the folders of
        // the run that starts it. The machine-wide files (templates, remote.json, settings, quarantine) are
        // one per machine: a run holds the machine's test lock while it lives, so a second copy of the suite
        // waits for it rather than changing those files under the first.
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Use()
        {
            if (System.Reflection.Assembly.GetEntryAssembly() != typeof(PrivateTempFolder).Assembly)
            {
                while (_machineLock == null)
                {
                    try { _machineLock = File.Open(Path.Combine(Path.GetTempPath(), "LorbeRel.Tests.lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None); }
                    catch (IOException) { Thread.Sleep(1000); }
                }
                var temp = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "lr" + Environment.ProcessId)).FullName;
                Environment.SetEnvironmentVariable("TMPDIR", temp + "/");
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateDirectory(Path.Combine(temp, "data")).FullName);
            }
        }
    }
}
