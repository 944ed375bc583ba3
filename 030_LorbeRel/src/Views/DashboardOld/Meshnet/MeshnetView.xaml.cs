using System.Windows.Controls;

namespace LorbeRel.Views.DashboardOld.Meshnet
{
    /// <summary>
    /// The view of MeshnetViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class MeshnetView : UserControl
    {
        public MeshnetView()
        {
            InitializeComponent();
        }
    }
}
