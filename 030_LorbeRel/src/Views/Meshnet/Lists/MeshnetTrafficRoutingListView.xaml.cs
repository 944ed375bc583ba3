using System.Windows.Controls;

namespace LorbeRel.Views.Meshnet.Lists
{
    /// <summary>
    /// The view of MeshnetTrafficRoutingListViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class MeshnetTrafficRoutingListView : UserControl
    {
        public MeshnetTrafficRoutingListView()
        {
            InitializeComponent();
        }
    }
}
