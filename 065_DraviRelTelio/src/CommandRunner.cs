/*
 * Logs each command line and runs it through ProcessLauncher. An outcome flagged as definitely an
 * error becomes a failed Result carrying CommandExecutionError, and anything else becomes a
 * success holding the raw CommandRunnerResult.
 */
using System.Threading.Tasks;
using DraviRel.Telio.Entities.Commands;

using DraviRel.Telio.Results;
using DraviRel.Telio.Common;
using DraviRel.Telio.Utilities;

namespace DraviRel.Telio
{
    public class CommandRunner : ICommandRunner
    {
        private readonly ITelioLogging _telioLogging;

        public CommandRunner(ITelioLogging telioLogging)
        {
            _telioLogging = telioLogging;
        }

        public async Task<Result<CommandRunnerResult>> RunCommand(string fileName, string arguments)
        {
            var cmdRes = LaunchCommand(fileName, arguments);

            // Only IsDefinitelyError fails the call; any outcome not flagged this way is returned
            // as success, so callers needing more detail inspect the returned CommandRunnerResult.
            if (cmdRes.IsDefinitelyError)
            {
                return await Task.FromResult(Result<CommandRunnerResult>.ErrorObject(new CommandRunnerError(cmdRes), ErrorCode.CommandExecutionError));
            }

            return cmdRes.OkResult();
        }

        public CommandRunnerResult LaunchCommand(string fileName, string arguments)
        {
            _telioLogging.Log(TelioLogLevel.LogInfo, $"Running command: {fileName} {arguments}.");
            return ProcessLauncher.Run(fileName, arguments);
        }
    }
}
