using System.Windows.Controls;

namespace LorbeRel.Views.Connection.States.Connected
{
    /// <summary>
    /// Interaction logic for ConnectedToMeshnetView.xaml
    /// </summary>
    public partial class ConnectedToMeshnetView : UserControl
    {
        /// <summary>
        /// The view of ConnectedToMeshnetViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public ConnectedToMeshnetView()
        {
            InitializeComponent();
        }
    }
}
