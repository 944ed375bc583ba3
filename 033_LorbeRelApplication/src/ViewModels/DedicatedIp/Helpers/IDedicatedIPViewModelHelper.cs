using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.ViewModels.Servers.DedicatedIP;
using Server = LorbeRel.Application.ViewModels.Servers.ServerList.Models.Server;

namespace LorbeRel.Application.ViewModels.DedicatedIp.Helpers
{
    /// <summary>
    /// Works out which dedicated IP banner to show, which of the user's dedicated IP servers a panel
    /// lists, and connects to one of them.
    /// </summary>
    public interface IDedicatedIPViewModelHelper
    {
        Task<DedicatedIpBannerState> GetBannerState();

        /// <summary>
        /// The text of the link that shows all servers or fewer; empty when every server already fits
        /// the shorter list, so there is nothing to expand.
        /// </summary>
        string GetServerListExpanderHyperlinkText(bool isOnDedicatedIpScreen);

        /// <summary>
        /// Refills the given collection in place with the servers to show: all of them on the
        /// dedicated IP screen (the expanded list), the first few elsewhere.
        /// </summary>
        void RefreshVisibleDedicatedIPServers(bool isOnDedicatedIpScreen, BindableCollection<Server> visibleServers);

        /// <summary>
        /// Asks for a connection to the chosen dedicated IP server.
        /// </summary>
        Task ConnectButtonAction(ConnectToDedicatedIPParameters parameters, CancellationToken ct);
    }
}
