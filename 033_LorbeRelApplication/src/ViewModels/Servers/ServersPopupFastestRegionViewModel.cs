using System.Collections.Generic;
using LorbeRel.Core.Extensions;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.Servers;

/// <summary>
/// Represents the view model for a popup window that displays servers in the fastest region.
/// </summary>
public class ServersPopupFastestRegionViewModel : ServersPopupRegionRowViewModel
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ServersPopupFastestRegionViewModel"/> class.
    /// </summary>
    /// <param name="servers">The collection of servers to display.</param>
    public ServersPopupFastestRegionViewModel(IEnumerable<ServersPopupRowViewModel> servers)
        : base(
            servers,
            TranslationKeys.Fastest.GetValue(),
            "fastest")
    {
    }

    /// <summary>
    /// Gets a value indicating whether the region is countable in the servers popup.
    /// </summary>
    public override bool IsCountable => false;
}
