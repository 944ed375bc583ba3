using System.Windows.Controls;

namespace LorbeRel.Views.Meshnet.MeshnetDeviceDetailsPermissions
{
    /// <summary>
    /// The view of MeshnetDeviceRemoteAccessPermissionsViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class MeshnetDeviceRemoteAccessPermissionsView : UserControl
    {
        public MeshnetDeviceRemoteAccessPermissionsView()
        {
            InitializeComponent();
        }
    }
}
