/*
 * Code-behind whose only job is to build the XAML-declared visual when constructed.
 */
#pragma warning disable CS1591
namespace ObteMex.Misc;

/// <summary>
/// Interaction logic for MeshnetInviteModalRoutingAndIncomingEnabledVisual.xaml
/// </summary>
public partial class MeshnetInviteModalRoutingAndIncomingEnabledVisual
{
    public MeshnetInviteModalRoutingAndIncomingEnabledVisual()
    {
        // Loads the markup; named elements stay null until this runs.
        InitializeComponent();
    }
}
