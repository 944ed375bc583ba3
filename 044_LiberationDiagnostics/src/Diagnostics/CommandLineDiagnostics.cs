using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Liberation.OS.Processing;

namespace Liberation.Diagnostics.Diagnostics
{
    /// <summary>
    /// Runs the added commands one after another, each under its caption, with its output and any
    /// error output.
    /// </summary>
    public class CommandLineDiagnostics : IDiagnostics
    {
        private readonly List<(string Command, string Arguments, string Caption)> _commands = new List<(string, string, string)>();

        public CommandLineDiagnostics AddCommand(string command, string arguments, string caption)
        {
            _commands.Add((command, arguments, caption));
            return this;
        }

        public async Task<IEnumerable<string>> Output()
        {
            var output = new List<string>();
            foreach (var (command, arguments, caption) in _commands)
            {
                output.Add(caption);
                // One slow or failing command is written down and the rest still run.
                try
                {
                    var info = new ProcessStarter { TimeOut = TimeSpan.FromMinutes(2) }.Cmd(command, false, arguments);
                    output.Add(info.Output);
                    if (!info.Succeeded)
                    {
                        output.Add($"ERROR OUTPUT: {info.ErrorOutput}");
                    }
                }
                catch (TimeoutException e)
                {
                    output.Add(e.Message);
                }
            }
            return output;
        }
    }
}
