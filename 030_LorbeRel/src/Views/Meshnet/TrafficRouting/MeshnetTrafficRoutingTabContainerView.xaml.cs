using System.Windows.Controls;

namespace LorbeRel.Views.Meshnet.TrafficRouting
{
    /// <summary>
    /// The view of MeshnetTrafficRoutingTabContainerViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class MeshnetTrafficRoutingTabContainerView : UserControl
    {
        public MeshnetTrafficRoutingTabContainerView()
        {
            InitializeComponent();
        }
    }
}
