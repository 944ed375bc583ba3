using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.ViewModels.Servers;

/// <summary>
/// Represents the view model for a server row in the servers popup.
/// </summary>
public class ServersPopupServerRowViewModel : ServersPopupRowViewModel
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ServersPopupServerRowViewModel"/> class.
    /// </summary>
    /// <param name="serverDescription">The server description.</param>
    /// <param name="query">The VPN server query.</param>
    public ServersPopupServerRowViewModel(
        ServerDescription serverDescription,
        VpnServerQuery query)
        : base(serverDescription.ServerConnectRelatedInfo.Name, "server", serverDescription.MetaData.IsOverloaded(), serverDescription)
    {
        // Load is read once at construction; later changes to the description's metadata do not
        // update this value.
        Load = serverDescription.MetaData.Load;
        // Assigned after the base constructor, so the default query set in the base field is
        // replaced before any binding sees the row.
        Query = query;
    }

    /// <summary>
    /// Gets the load value of the server.
    /// </summary>
    public int Load { get; }
}
