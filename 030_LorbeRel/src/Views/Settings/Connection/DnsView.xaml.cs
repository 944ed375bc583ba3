using System.Windows.Controls;

namespace LorbeRel.Views.Settings.Connection
{
    /// <summary>
    /// Interaction logic for DnsView.xaml
    /// </summary>
    public partial class DnsView : UserControl
    {
        /// <summary>
        /// The view of DnsViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public DnsView()
        {
            InitializeComponent();
        }
    }
}
