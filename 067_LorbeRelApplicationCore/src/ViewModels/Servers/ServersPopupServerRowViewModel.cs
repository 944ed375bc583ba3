/*
 * Popup row for one server: the name comes from its connect info and the id is always "server".
 * The overload flag and Load are read from the metadata once, at construction.
 */
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.Core.ViewModels.Servers
{
    public class ServersPopupServerRowViewModel : ServersPopupRowViewModel
    {
        public ServersPopupServerRowViewModel(ServerDescription serverDescription, VpnServerQuery query) : base(serverDescription.ServerConnectRelatedInfo.Name, "server", serverDescription.MetaData.IsOverloaded(), serverDescription)
        {
            Load = serverDescription.MetaData.Load;
            Query = query;
        }

        public int Load { get; }
    }
}
