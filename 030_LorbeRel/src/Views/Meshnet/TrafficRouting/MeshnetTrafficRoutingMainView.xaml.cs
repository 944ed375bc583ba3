using System.Windows.Controls;

namespace LorbeRel.Views.Meshnet.TrafficRouting
{
    /// <summary>
    /// The view of MeshnetTrafficRoutingMainViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class MeshnetTrafficRoutingMainView : UserControl
    {
        public MeshnetTrafficRoutingMainView()
        {
            InitializeComponent();
        }
    }
}
