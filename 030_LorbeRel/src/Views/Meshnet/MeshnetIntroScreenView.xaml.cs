using System.Windows.Controls;

namespace LorbeRel.Views.Meshnet
{
    /// <summary>
    /// Interaction logic for MeshnetIntroScreenView.xaml
    /// </summary>
    public partial class MeshnetIntroScreenView : UserControl
    {
        /// <summary>
        /// The view of MeshnetIntroScreenViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public MeshnetIntroScreenView()
        {
            InitializeComponent();
        }
    }
}
