/*
 * Runs an external program with redirected streams and returns its exit code and cleaned output as
 * a CommandRunnerResult.
 */
using System.Linq;
using System;
using System.Diagnostics;

namespace LorbeRel.Nat.Utilities
{
	internal static class ProcessLauncher
	{
		/// <summary>
		/// Splits on "\r\n" only, trims each row and drops blank rows. For example, "  a \r\n\r\n
		/// b\r\n" becomes "a" and "b" joined by Environment.NewLine.
		/// </summary>
		private static string TrimmedSplit(string output)
		{
			string trimmedWithNoEmptyRows = string.Join(Environment.NewLine,
				output
					.Split(new[] { "\r\n" },
						StringSplitOptions.RemoveEmptyEntries)
					.Select(row => row.Trim())
					.Where(row => row.Length > 0)
					.ToArray());

			if (!string.IsNullOrWhiteSpace(trimmedWithNoEmptyRows))
			{
				return trimmedWithNoEmptyRows;
			}

			return string.Empty;
		}

		public static CommandRunnerResult Run(string programName, string arguments)
		{
			var process = new Process
			{
				StartInfo = new ProcessStartInfo(programName, arguments)
				{
					CreateNoWindow = false,
					UseShellExecute = false,
					WindowStyle = ProcessWindowStyle.Hidden,

					RedirectStandardOutput = true,
					RedirectStandardError = true,
				},
			};
			process.Start();

			// Reading stderr asynchronously while stdout is read synchronously keeps either full
			// pipe from blocking the child.
			var errorTask = process.StandardError.ReadToEndAsync();
			string output = TrimmedSplit(process.StandardOutput.ReadToEnd());
			string errors = TrimmedSplit(errorTask.Result);
			// The wait comes before ExitCode is read, because ExitCode is only available after
			// exit.
			process.WaitForExit();

			return new CommandRunnerResult(
				programName,
				arguments,
				process.ExitCode,
				output,
				errors);
		}
	}
}
