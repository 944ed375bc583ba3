using System.Windows.Controls;

namespace LorbeRel.Views.Settings.Connection
{
    /// <summary>
    /// Interaction logic for DnsSettingView.xaml
    /// </summary>
    public partial class DnsSettingView : UserControl
    {
        /// <summary>
        /// The view of DnsSettingViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public DnsSettingView()
        {
            InitializeComponent();
        }
    }
}
