using System.Windows.Controls;

namespace LorbeRel.Views.Meshnet.MeshnetDeviceDetailsPermissions
{
    /// <summary>
    /// The view of MeshnetDeviceTrafficRoutingPermissionsViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class MeshnetDeviceTrafficRoutingPermissionsView : UserControl
    {
        public MeshnetDeviceTrafficRoutingPermissionsView()
        {
            InitializeComponent();
        }
    }
}
