using System.Windows.Controls;

namespace LorbeRel.Views.Dashboard.Connection.States
{
    /// <summary>
    /// Interaction logic for FindingServerOnAutoConnectView.xaml
    /// </summary>
    public partial class FindingServerOnAutoConnectView : UserControl
    {
        /// <summary>
        /// The view of FindingServerOnAutoConnectViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public FindingServerOnAutoConnectView()
        {
            InitializeComponent();
        }
    }
}
