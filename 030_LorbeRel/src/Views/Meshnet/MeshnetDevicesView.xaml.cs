using System.Windows.Controls;

namespace LorbeRel.Views.Meshnet
{
    /// <summary>
    /// Interaction logic for MeshnetDevicesView.xaml
    /// </summary>
    public partial class MeshnetDevicesView : UserControl
    {
        /// <summary>
        /// The view of MeshnetDevicesViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public MeshnetDevicesView()
        {
            InitializeComponent();
        }
    }
}
