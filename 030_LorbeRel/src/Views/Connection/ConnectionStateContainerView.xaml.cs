using System.Windows.Controls;

namespace LorbeRel.Views.Connection
{
    /// <summary>
    /// Interaction logic for ConnectionStateContainerView.xaml
    /// </summary>
    public partial class ConnectionStateContainerView : UserControl
    {
        /// <summary>
        /// The view of ConnectionStateContainerViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public ConnectionStateContainerView()
        {
            InitializeComponent();
        }
    }
}
