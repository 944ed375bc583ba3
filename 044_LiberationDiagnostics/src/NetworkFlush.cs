/*
 * Resets Windows networking by running ipconfig and netsh commands from the system directory one
 * after another. Each command runs through a new ProcessStarter with a three-minute timeout. A
 * timeout or a failed command is logged and the loop moves on to the next one, and the closing
 * message is logged whatever the outcome.
 */
using System;
using System.Collections.Generic;
using Liberation.Diagnostics.Logging;
using Liberation.OS.Processing;

namespace Liberation.Diagnostics
{
    public class NetworkFlush
    {
        private readonly ILog _logger = LogProvider.GetCurrentClassLogger();
        public void Execute()
        {
            var winDir = Environment.GetFolderPath(Environment.SpecialFolder.System);
            // The address is released, the DNS cache is flushed and the address is renewed before
            // the netsh resets run. Only the netsh commands have the admin flag set.
            var commands = new List<(string Name, string Arguments, string Description, bool AsAdmin)>
            {
                (winDir + "\\ipconfig.exe", "/release", "releases the IP address on active adapters", false),
                (winDir + "\\ipconfig.exe", "/flushdns", "purges the DNS Resolver cache", false),
                (winDir + "\\ipconfig.exe", "/renew", "renews the IP address on active adapters", false),
                (winDir + "\\netsh.exe", "winsock reset", "resets the Winsock Catalog to a clean state", true),
                (winDir + "\\netsh.exe", "interface ipv4 reset", "resets IPv4 interface information", true),
                (winDir + "\\netsh.exe", "interface ipv6 reset", "resets IPv6 interface information", true),
                (winDir + "\\netsh.exe", "interface ip delete destinationcache", "flushes the destination cache", true)
            };
            
            foreach (var cmd in commands)
            {
                _logger.Info($"Running: {cmd.Name} {cmd.Arguments}, which {cmd.Description}");
                var executorCmd = new ProcessStarter {TimeOut = TimeSpan.FromMinutes(3)};
                ExecutionInfo result;
                try
                {
                    result = executorCmd.Cmd(cmd.Name, cmd.AsAdmin, cmd.Arguments);
                }
                catch (TimeoutException)
                {
                    _logger.Error("Timeout reached while performing network flush!");
                    continue;
                }
                
                // Only an explicit false is logged as a failure, and the loop continues either
                // way.
                if (result.Succeeded == false)
                {
                    _logger.Error($"Failed to execute command: \n{result.ErrorOutput}");
                }
            }
            _logger.Info("Network preferences have been reset. Please restart your device.");
        }
    }
}
