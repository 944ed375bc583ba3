using System.Windows.Controls;

namespace LorbeRel.Views.Meshnet
{
    /// <summary>
    /// Interaction logic for MeshnetTabContainerView.xaml
    /// </summary>
    public partial class MeshnetTabContainerView : UserControl
    {
        /// <summary>
        /// The view of MeshnetTabContainerViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public MeshnetTabContainerView()
        {
            InitializeComponent();
        }
    }
}
