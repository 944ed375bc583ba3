using System.Windows.Controls;

namespace LorbeRel.Views.Meshnet
{
    /// <summary>
    /// The view of MeshnetDeprecatedViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class MeshnetDeprecatedView : UserControl
    {
        public MeshnetDeprecatedView()
        {
            InitializeComponent();
        }
    }
}
