/*
 * Carries the program, arguments, exit code and trimmed output of one finished command.
 */
namespace LorbeRel.Nat.Utilities
{
	public struct CommandRunnerResult
	{
		public string ProgramName;
		public string Arguments;
		public int ExitCode;
		public string Output;
		public string Error;

		/// <summary>
		/// Checks only the text streams, so an empty-output run with a nonzero exit code still
		/// counts as NoError.
		/// </summary>
		public bool NoError => string.IsNullOrEmpty(Output) && string.IsNullOrEmpty(Error);
		/// <summary>
		/// A nonzero exit code or any stderr text counts as failure, even if stdout has content.
		/// </summary>
		public bool IsDefinitelyError =>  ExitCode != 0 || !string.IsNullOrEmpty(Error) ;

		public CommandRunnerResult(
			string programName, 
			string arguments,
			int exitCode,
			string outputTrimmed, 
			string errorTrimmed)
		{
			ProgramName = programName;
			Arguments = arguments;
			ExitCode = exitCode;
			Output = outputTrimmed;
			Error = errorTrimmed;
		}

		/// <summary>
		/// All empty with exit code 0, so NoError is true.
		/// </summary>
		public static CommandRunnerResult Empty => new CommandRunnerResult(string.Empty, string.Empty, 0, string.Empty, string.Empty);
	}
}
