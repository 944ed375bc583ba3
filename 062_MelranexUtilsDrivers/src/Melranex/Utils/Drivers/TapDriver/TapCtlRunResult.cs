namespace Melranex.Utils.Drivers.TapDriver
{
    /// <summary>
    /// Outcome of one tapctl.exe run: its exit code and what it wrote to standard output and error.
    /// </summary>
    public class TapCtlRunResult
    {
        public TapCtlRunResult(int exitCode, string output, string errorOutput)
        {
            ExitCode = exitCode;
            Output = output;
            ErrorOutput = errorOutput;
        }

        public int ExitCode { get; }

        public string Output { get; }

        public string ErrorOutput { get; }

        public bool Success => ExitCode == 0;
    }
}
