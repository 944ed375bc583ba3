/*
 * Adds the server being connected to, and a translated connection title, to the IP information
 * screen. SetServerInfo stores the server and, for category connections, builds the title from the
 * translation of the server group. When the language changes, the handler runs SetServerInfo again
 * on the current server, so the title is translated again into the new language.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Application.Localization;
using LorbeRel.Application.ViewModels.DashboardOld.VPN.IPInfoStates;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.IP;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Notifications;

namespace LorbeRel.Application.ViewModels.Dashboard.Connection.IpInfo;

public class ServerIpInfoViewModel : BaseIpInfoViewModel, IEventHandler<LocalizationLanguageChanged>
{
    /// <summary>
    /// It starts as a default instance, so ServerInfo is never null before SetServerInfo is first
    /// called.
    /// </summary>
    private ServerInfo _serverInfo = new();
    private string _connectionTitle = string.Empty;

    public ServerInfo ServerInfo
    {
        get => _serverInfo;
        private set
        {
            if (Equals(_serverInfo, value))
            {
                return;
            }

            _serverInfo = value;
            NotifyOfPropertyChange();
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
            NotifyOfPropertyChange();
        }
    }
    
    public ServerIpInfoViewModel(ILogger<ServerIpInfoViewModel> log, IIspInformationProvider ispInformationProvider)
        : base(log, ispInformationProvider)
    {
    }

    public async Task Handle(LocalizationLanguageChanged notification, CancellationToken cancellationToken)
    {
        // The same instance is passed back in; the ServerInfo setter returns early on Equals, but
        // the title is still recomputed.
        SetServerInfo(ServerInfo);
        await Task.CompletedTask;
    }

    public void SetServerInfo(ServerInfo serverInfo)
    {
        ServerInfo = serverInfo;
        // For a connection that is not a category connection, ConnectionTitle keeps whatever value
        // it held before.
        if (ServerInfo.IsCategoryConnection)
        {
            ConnectionTitle = ServerInfo.ServerGroup.GetTranslation();
        }
    }
}
