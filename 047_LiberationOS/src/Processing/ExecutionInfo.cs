namespace Liberation.OS.Processing
{
    /// <summary>
    /// The outcome of one process run. ExitCode is null when the process could not be started.
    /// </summary>
    public class ExecutionInfo
    {
        public ExecutionInfo(int? exitCode, string output, string errorOutput)
        {
            ExitCode = exitCode;
            Output = output;
            ErrorOutput = errorOutput;
        }

        public int? ExitCode { get; }
        public string Output { get; }
        public string ErrorOutput { get; }
        public bool Succeeded => ExitCode == 0;
    }
}
