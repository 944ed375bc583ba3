using System.Windows.Controls;

namespace LorbeRel.Views.MeshnetShared
{
    /// <summary>
    /// The view of MeshnetDeprecatedComponentViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class MeshnetDeprecatedComponentView : UserControl
    {
        public MeshnetDeprecatedComponentView()
        {
            InitializeComponent();
        }
    }
}
