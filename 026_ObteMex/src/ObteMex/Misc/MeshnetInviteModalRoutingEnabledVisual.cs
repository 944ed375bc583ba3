#pragma warning disable CS1591
namespace ObteMex.Misc;

/// <summary>
/// Interaction logic for MeshnetInviteModalRoutingEnabledVisual.xaml
/// </summary>
public partial class MeshnetInviteModalRoutingEnabledVisual
{
    public MeshnetInviteModalRoutingEnabledVisual()
    {
        // Loads the XAML shapes; without it, named path fields stay null.
        InitializeComponent();
    }
}
