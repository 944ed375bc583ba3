using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Shell;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Shell;
using LorbeRel.Core.Models.RecentsServers;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources.Properties;

namespace LorbeRel.Views.Shell
{
    /// <summary>
    /// The app's taskbar jump list: quick connect and disconnect tasks, and a recent connections
    /// category. Every entry starts the app with the launch arguments StartupArgs parses
    /// (--connect, --server-name, --group-name, --disconnect, --jumplist-attempt); a running
    /// instance gets them forwarded and ExternalArgsInitializeStrategy acts on them. The list is
    /// applied on the UI thread.
    /// </summary>
    public class JumpListManager : IJumpListManager
    {
        private const string JumplistAttemptArg = "--jumplist-attempt";

        private readonly JumpList _jumpList;
        private readonly string _applicationPath;
        private readonly IDispatcher _dispatcher;
        private readonly Dictionary<string, VpnState> _serverStates = new Dictionary<string, VpnState>();
        private Recent[] _recents = new Recent[0];

        private JumpListManager(JumpList jumpList, string applicationPath, IDispatcher dispatcher)
        {
            _jumpList = jumpList;
            _applicationPath = applicationPath;
            _dispatcher = dispatcher;
        }

        /// <summary>
        /// The list starts with the quick connect and disconnect tasks and no recents.
        /// </summary>
        public static JumpListManager CreateWithDefaultTasks(JumpList jumpList, string applicationPath, IDispatcher dispatcher)
        {
            var manager = new JumpListManager(jumpList, applicationPath, dispatcher);
            manager.Apply();
            return manager;
        }

        /// <summary>
        /// The entry of that server shows the state as its description until another state comes.
        /// </summary>
        public void UpdateServerStates(string serverName, VpnState state)
        {
            if (string.IsNullOrEmpty(serverName))
            {
                return;
            }

            _serverStates[serverName] = state;
            Apply();
        }

        public Task RebuildRecents(Recent[] recents)
        {
            _recents = recents ?? new Recent[0];
            Apply();
            return Task.CompletedTask;
        }

        private void Apply()
        {
            _dispatcher.Invoke(() =>
            {
                _jumpList.JumpItems.Clear();
                _jumpList.JumpItems.Add(CreateTask(Translations.QuickConnectText, $"--connect {JumplistAttemptArg}", null));
                _jumpList.JumpItems.Add(CreateTask(Translations.DisconnectText, $"--disconnect {JumplistAttemptArg}", null));

                foreach (var recent in _recents.Where(r => !string.IsNullOrEmpty(r.Name)))
                {
                    var task = CreateTask(recent.Name, $"--connect {TargetArg(recent)} {JumplistAttemptArg}", Translations.RecentConnections);
                    if (_serverStates.TryGetValue(recent.Name, out var state))
                    {
                        task.Description = state.ToString();
                    }

                    _jumpList.JumpItems.Add(task);
                }

                _jumpList.Apply();
            });
        }

        /// <summary>
        /// Server recents connect by server name, the others by group (country, city, category).
        /// </summary>
        private static string TargetArg(Recent recent)
        {
            var isServer = recent.Type is RecentType.Server or RecentType.CategoryServer or RecentType.SpecialtyServer or RecentType.StaticIpServer;
            return $"{(isServer ? "--server-name" : "--group-name")} \"{recent.Name}\"";
        }

        private JumpTask CreateTask(string title, string arguments, string customCategory)
        {
            return new JumpTask
            {
                Title = title,
                Arguments = arguments,
                ApplicationPath = _applicationPath,
                IconResourcePath = _applicationPath,
                CustomCategory = customCategory
            };
        }
    }
}
