/*
 * Carries the outcome of one external program run: its name, arguments, exit code and trimmed
 * output and error text, plus two checks that classify it.
 */
namespace DraviRel.Telio.Entities.Commands
{
    public struct CommandRunnerResult
    {
        public string ProgramName;
        public string Arguments;
        public int ExitCode;
        public string Output;
        public string Error;

        public CommandRunnerResult(string programName, string arguments, int exitCode, string outputTrimmed, string errorTrimmed)
        {
            ProgramName = programName;
            Arguments = arguments;
            ExitCode = exitCode;
            Output = outputTrimmed;
            Error = errorTrimmed;
        }

        /// <summary>
        /// True only when both texts are empty; the exit code is not looked at.
        /// </summary>
        public bool NoError => string.IsNullOrEmpty(Output) && string.IsNullOrEmpty(Error);

        /// <summary>
        /// Exit code 0 with output "ok" and no error text is neither NoError nor IsDefinitelyError.
        /// </summary>
        public bool IsDefinitelyError => (ExitCode != 0) || !string.IsNullOrEmpty(Error);

        public static CommandRunnerResult Empty => new CommandRunnerResult(string.Empty, string.Empty, 0, string.Empty, string.Empty);
    }
}
