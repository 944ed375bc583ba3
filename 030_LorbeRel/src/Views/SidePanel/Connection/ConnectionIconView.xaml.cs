using System.Windows.Controls;

namespace LorbeRel.Views.SidePanel.Connection
{
    /// <summary>
    /// Interaction logic for ConnectionIconView.xaml
    /// </summary>
    public partial class ConnectionIconView : UserControl
    {
        /// <summary>
        /// The view of ConnectionIconViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public ConnectionIconView()
        {
            InitializeComponent();
        }
    }
}
