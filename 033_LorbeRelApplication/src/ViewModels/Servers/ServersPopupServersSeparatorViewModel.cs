namespace LorbeRel.Application.ViewModels.Servers;

/// <summary>
/// Represents the view model for a server separator in the servers popup.
/// </summary>
public class ServersPopupServersSeparatorViewModel : ServersPopupRowViewModel
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ServersPopupServersSeparatorViewModel"/> class.
    /// </summary>
    public ServersPopupServersSeparatorViewModel()
        : base("Separator", "Separator", false)
    {
    }

    /// <summary>
    /// Gets a value indicating whether the item is countable in the servers popup.
    /// </summary>
    public override bool IsCountable => false;
}
