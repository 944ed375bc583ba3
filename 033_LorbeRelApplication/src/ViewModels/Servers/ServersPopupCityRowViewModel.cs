using System.Collections.Generic;

namespace LorbeRel.Application.ViewModels.Servers;

/// <summary>
/// Represents the view model for a city row in the servers popup.
/// </summary>
public class ServersPopupCityRowViewModel : ServersPopupRegionRowViewModel
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ServersPopupCityRowViewModel"/> class.
    /// </summary>
    /// <param name="servers">The collection of servers.</param>
    /// <param name="name">The name of the city.</param>
    public ServersPopupCityRowViewModel(IEnumerable<ServersPopupRowViewModel> servers, string name)
        : base(servers, name, "city")
    {
    }
}
