using System.Windows.Controls;

namespace LorbeRel.Views.SidePanel.Connection
{
    /// <summary>
    /// Interaction logic for QuickConnectView.xaml
    /// </summary>
    public partial class QuickConnectView : UserControl
    {
        /// <summary>
        /// The view of QuickConnectViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public QuickConnectView()
        {
            InitializeComponent();
        }
    }
}
