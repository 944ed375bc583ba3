using System.Windows.Controls;

namespace LorbeRel.Views.Meshnet
{
    /// <summary>
    /// The view of MeshnetConductorViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class MeshnetConductorView : UserControl
    {
        public MeshnetConductorView()
        {
            InitializeComponent();
        }
    }
}
