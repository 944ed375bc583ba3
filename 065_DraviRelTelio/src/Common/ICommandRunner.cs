using DraviRel.Telio.Entities.Commands;
using DraviRel.Telio.Results;
using System.Threading.Tasks;

namespace DraviRel.Telio.Common
{
    /// <summary>
    /// RunCommand wraps the outcome in a Result, while LaunchCommand returns the raw exit code and
    /// output for the caller to judge.
    /// </summary>
    public interface ICommandRunner
    {
        /// <summary>
        /// Runs command asynchronously.
        /// </summary>
        /// <returns>Cmdlet execution result, which can be empty or error.</returns>
        Task<Result<CommandRunnerResult>> RunCommand(string fileName, string arguments);

        /// <summary>
        /// Runs command and waits for exit.
        /// </summary>
        /// <returns>Cmdlet execution result state.</returns>
        CommandRunnerResult LaunchCommand(string fileName, string arguments);
    }
}
