// Several parts keep process-wide state (NLog's configuration, the IPC pipe options), so the test
// classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
