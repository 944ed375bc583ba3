using System.Windows.Controls;

namespace LorbeRel.Views.Settings.Connection
{
    /// <summary>
    /// Interaction logic for ConnectionSettingsView.xaml
    /// </summary>
    public partial class ConnectionSettingsView : UserControl
    {
        /// <summary>
        /// The view of ConnectionSettingsViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public ConnectionSettingsView()
        {
            InitializeComponent();
        }
    }
}
