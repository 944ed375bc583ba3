/*
 * Describes the command-line options for the CommandLine library: each Option attribute binds a
 * flag to the property that parsing sets. The server ID is held in a string form and an integer
 * form that the two setters keep in step. Two checks, IsDefaultArgs and IsArgumentsInvalid,
 * classify a parsed result for the launch strategy and the console help. The extension method at
 * the end turns an instance back into a command-line string.
 */
using CommandLine;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Models.Payments;

namespace LorbeRel.Launch
{
    public class StartupArgs : IStartupArgs
    {
        /// <summary>
        /// Raw text of -i, kept so that formatting back to a command line repeats it.
        /// </summary>
        private string _serverIdArg;
        /// <summary>
        /// Set only when the raw text parses as an integer, or through the ServerId setter.
        /// </summary>
        private int? _serverId;

        [Option('c', "connect", Required = false, HelpText =
            "Quick connect to VPN. Use additional arguments to connect to the wanted server\r\n" +
            "                                                              -i, --server-id will connect to server by ID.\r\n" +
            "                                                              -n, --server-name will connect to server by Name ex \"United States #5\"\r\n" +
            "                                                              -g, --group-name will connect to best server in specified group ex. \"United States\"")]
        public bool Connect { get; set; }

        [Option('d', "disconnect", Required = false, HelpText = "Disconnect from VPN")]
        public bool Disconnect { get; set; }

        [Option('i', "server-id", Required = false, Hidden = true)]
        public string ServerIdArg
        {

            get => _serverIdArg;
            set
            {
                _serverIdArg = value;

                // A value such as "abc" leaves _serverId untouched, so on a fresh instance
                // ServerId stays null.
                if (int.TryParse(_serverIdArg, out int serverId))
                {
                    _serverId = serverId;
                }
            }
        }

        [Option('n', "server-name", Required = false, Hidden = true)]
        public string ServerName { get; set; }

        [Option('g', "group-name", Required = false, Hidden = true)]
        public string GroupName { get; set; }

        [Option('s', "started-from-update", Required = false, Hidden = true)]
        public bool StartedFromUpdate { get; set; }

        [Option('u', "update-url", Required = false, Hidden = true)]
        public string UpdateUrl { get; set; }

        [Option("jumplist-attempt", Default = false, Required = false, Hidden = true)]
        public bool AttemptFromJumplist { get; set; }

        [Option("jumplist-recent", Default = false, Required = false, Hidden = true)]
        public bool JumplistRecent { get; set; }

        /// <summary>
        /// The Explorer "Send with Meshnet" verb's device IP and path (FileSharingContextMenu).
        /// </summary>
        [Option("meshnet-send-file", Required = false, Hidden = true)]
        public System.Collections.Generic.IEnumerable<string> MeshnetSendFile { get; set; }

        /// <summary>
        /// Not a command-line option; only the scheme-link parsing sets it.
        /// </summary>
        public PaymentArg Payment { get; set; } = PaymentArg.None;

        // The launch options of IStartupArgs that no command-line option sets keep their defaults.
        public string RecentName { get; set; }
        public string DeepLink { get; set; }
        public bool WasRestarted { get; set; }
        public bool SkipOnboarding { get; set; }
        public bool ScheduledStart { get; set; }
        public bool AcceptDataConsent { get; set; }
        public bool AutoStart { get; set; }
        public bool SkipTpInfoPopup { get; set; }
        public bool EnableVpnStats { get; set; }

        public int? ServerId
        {
            get => _serverId;
            set
            {
                _serverId = value;
                // Setting null leaves the previous string in place.
                if (_serverId.HasValue) _serverIdArg = _serverId.ToString();
            }
        }

        public bool IsDefaultArgs()
        {
            // Group name, server name, jump list flags and Meshnet files are not checked, so
            // arguments holding only --meshnet-send-file still count as default.
            return !Connect &&
                   !Disconnect &&
                   !ServerId.HasValue &&
                   !StartedFromUpdate &&
                   Payment == PaymentArg.None;
        }

        public bool IsArgumentsInvalid()
        {
            // For example, "-g Germany" without -c is invalid, while "-i abc" without -c is not,
            // because the ID never parsed.
            return (ServerId.HasValue || !string.IsNullOrEmpty(GroupName) || !string.IsNullOrEmpty(ServerName)) && !Connect;
        }
    }

    public static class StartupArgsExt
    {
        public static string ToCommandLine(this StartupArgs args)
        {
            // The library builds the string from the option attributes and the current property
            // values.
            return CommandLine.Parser.Default.FormatCommandLine(args);
        }
    }
}
