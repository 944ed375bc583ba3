using System.Windows.Controls;

namespace LorbeRel.Views.MeshnetShared
{
    /// <summary>
    /// Interaction logic for MeshnetToggleComponentView.xaml
    /// </summary>
    public partial class MeshnetToggleComponentView : UserControl
    {
        /// <summary>
        /// The view of MeshnetToggleComponentViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public MeshnetToggleComponentView()
        {
            InitializeComponent();
        }
    }
}
