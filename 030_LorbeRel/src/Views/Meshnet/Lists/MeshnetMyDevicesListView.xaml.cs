using System.Windows.Controls;

namespace LorbeRel.Views.Meshnet.Lists
{
    /// <summary>
    /// Interaction logic for MeshnetMyDevicesListView.xaml
    /// </summary>
    public partial class MeshnetMyDevicesListView : UserControl
    {
        /// <summary>
        /// The view of MeshnetMyDevicesListViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public MeshnetMyDevicesListView()
        {
            InitializeComponent();
        }
    }
}
