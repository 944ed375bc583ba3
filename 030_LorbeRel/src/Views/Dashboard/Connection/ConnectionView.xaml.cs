using System.Windows.Controls;

namespace LorbeRel.Views.Dashboard.Connection
{
    /// <summary>
    /// Interaction logic for ConnectionView.xaml
    /// </summary>
    public partial class ConnectionView : UserControl
    {
        /// <summary>
        /// The view of ConnectionViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public ConnectionView()
        {
            InitializeComponent();
        }
    }
}
