using System.Windows.Controls;

namespace LorbeRel.Views.Dashboard.Connection.States
{
    /// <summary>
    /// Interaction logic for MeshnetConnectedView.xaml
    /// </summary>
    public partial class MeshnetConnectedView : UserControl
    {
        /// <summary>
        /// The view of MeshnetConnectedViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public MeshnetConnectedView()
        {
            InitializeComponent();
        }
    }
}
