using System.Windows.Controls;

namespace LorbeRel.Views.Connection.States.Connecting
{
    /// <summary>
    /// Interaction logic for ConnectingToMeshnetView.xaml
    /// </summary>
    public partial class ConnectingToMeshnetView : UserControl
    {
        /// <summary>
        /// The view of ConnectingToMeshnetViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public ConnectingToMeshnetView()
        {
            InitializeComponent();
        }
    }
}
