// Stand-in for the Restarter.Client package: the restart is done here by starting the current
// executable again with its arguments and ending this process.
using System;
using System.Diagnostics;
using System.Linq;

namespace Restarter.Client
{
    public interface IServiceRestarter
    {
        bool Restart();
    }

    public class RestarterClient : IServiceRestarter
    {
        public bool Restart()
        {
            var path = Environment.ProcessPath;
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            var startInfo = new ProcessStartInfo(path) { UseShellExecute = false };
            foreach (var argument in Environment.GetCommandLineArgs().Skip(1))
            {
                startInfo.ArgumentList.Add(argument);
            }

            if (Process.Start(startInfo) == null)
            {
                return false;
            }

            Environment.Exit(0);
            return true;
        }
    }
}
