using System.Windows.Controls;

namespace LorbeRel.Views.Meshnet.MeshnetDeviceDetailsPermissions
{
    /// <summary>
    /// The view of MeshnetDeviceFileSharingPermissionsViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class MeshnetDeviceFileSharingPermissionsView : UserControl
    {
        public MeshnetDeviceFileSharingPermissionsView()
        {
            InitializeComponent();
        }
    }
}
