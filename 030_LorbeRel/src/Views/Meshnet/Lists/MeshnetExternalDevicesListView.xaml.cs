using System.Windows.Controls;

namespace LorbeRel.Views.Meshnet.Lists
{
    /// <summary>
    /// Interaction logic for MeshnetExternalDevicesListView.xaml
    /// </summary>
    public partial class MeshnetExternalDevicesListView : UserControl
    {
        /// <summary>
        /// The view of MeshnetExternalDevicesListViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public MeshnetExternalDevicesListView()
        {
            InitializeComponent();
        }
    }
}
