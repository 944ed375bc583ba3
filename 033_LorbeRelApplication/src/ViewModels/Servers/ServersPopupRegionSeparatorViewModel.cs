using System.Linq;

namespace LorbeRel.Application.ViewModels.Servers;

/// <summary>
/// Represents the view model for a region separator in the servers popup.
/// </summary>
public class ServersPopupRegionSeparatorViewModel : ServersPopupRegionRowViewModel
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ServersPopupRegionSeparatorViewModel"/> class.
    /// </summary>
    public ServersPopupRegionSeparatorViewModel()
        : base(Enumerable.Empty<ServersPopupRowViewModel>(), "Separator", "Separator")
    {
    }

    /// <summary>
    /// Separators are layout only and are excluded from any counting of popup regions.
    /// </summary>
    public override bool IsCountable => false;
}
