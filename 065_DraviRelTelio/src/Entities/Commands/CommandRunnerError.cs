/*
 * Holds one command run's program name, arguments, exit code and trimmed output and error text as
 * an error value, copied field by field from a CommandRunnerResult.
 */
namespace DraviRel.Telio.Entities.Commands
{
    public struct CommandRunnerError
    {
        public string ProgramName;
        public string Arguments;
        public int ExitCode;
        public string Output;
        public string Error;

        public CommandRunnerError(CommandRunnerResult result)
        {
            ProgramName = result.ProgramName;
            Arguments = result.Arguments;
            ExitCode = result.ExitCode;
            Output = result.Output;
            Error = result.Error;
        }
    }
}
