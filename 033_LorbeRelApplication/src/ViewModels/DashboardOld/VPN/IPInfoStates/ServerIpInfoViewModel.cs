/*
 * Extends the IP info panel with a description of the target server and, for category connections,
 * a translated title for that server group. SetServerInfo stores the description and recomputes
 * the title. The LocalizationLanguageChanged handler calls it again with the current value, so the
 * title is translated again into the new language.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using MediatR;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Notifications;
using Melranex.UI.Controls.Controls.Icons;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.ViewModels.DashboardOld.VPN.IPInfoStates
{
    public class ServerIpInfoViewModel : BaseIpInfoViewModel,
        IEventHandler<LocalizationLanguageChanged>
    {
        private ServerInfo _serverInfo = new();
        private string _connectionTitle = string.Empty;

        public ServerIpInfoViewModel(ILogger<ServerIpInfoViewModel> log)
            : base(log)
        {
        }

        public ServerInfo ServerInfo
        {
            get => _serverInfo;
            private set
            {
                // ServerInfo does not override Equals, so this is a reference check: passing the
                // same instance, even after changing its fields, raises no ServerInfo
                // notification.
                if (Equals(_serverInfo, value))
                {
                    return;
                }

                _serverInfo = value;
                NotifyOfPropertyChange(nameof(ServerInfo));
            }
        }

        public string ConnectionTitle
        {
            get => _connectionTitle;
            private set
            {
                if (string.Equals(_connectionTitle, value, StringComparison.Ordinal))
                {
                    return;
                }

                _connectionTitle = value;
                NotifyOfPropertyChange(nameof(ConnectionTitle));
            }
        }

        public async Task Handle(LocalizationLanguageChanged notification, CancellationToken cancellationToken)
        {
            SetServerInfo(ServerInfo);

            await Task.CompletedTask;
        }

        public void SetServerInfo(ServerInfo serverInfo)
        {
            ServerInfo = serverInfo;
            // For connections that are not category connections, ConnectionTitle is left as it
            // was, so it keeps an earlier category title or stays empty.
            if (ServerInfo.IsCategoryConnection)
            {
                ConnectionTitle = ServerInfo.ServerGroup.GetTranslation(GroupTranslationType.Title);
            }
        }
    }

    /// <summary>
    /// Plain mutable description of the server; it raises no change notifications of its own, so
    /// edits to its fields are not pushed to bindings.
    /// </summary>
    public class ServerInfo
    {
        public bool IsStandardConnection { get; set; }

        public bool IsMeshnetConnection { get; set; }

        public bool IsCategoryConnection { get; set; }

        public FlagType Flag { get; set; }

        public IconTypes Icon { get; set; }

        public ServerGroup ServerGroup { get; set; }

        public string ServerName { get; set; } = string.Empty;

        public string CountryName { get; set; } = string.Empty;
    }
}
