using System.Windows.Controls;

namespace LorbeRel.Views.Meshnet.Popups
{
    /// <summary>
    /// Interaction logic for MeshnetDebugView.xaml
    /// </summary>
    public partial class MeshnetDebugView : UserControl
    {
        /// <summary>
        /// The view of MeshnetDebugViewModel (the Meshnet screen's debug popup); bound by Caliburn.Micro convention.
        /// </summary>
        public MeshnetDebugView()
        {
            InitializeComponent();
        }
    }
}
