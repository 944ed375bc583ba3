using System.Windows.Controls;

namespace LorbeRel.Views.Settings
{
    /// <summary>
    ///     Interaction logic for SettingsView.xaml
    /// </summary>
    public partial class SettingsView : UserControl
    {
        /// <summary>
        /// The settings page; bound by Caliburn.Micro convention.
        /// </summary>
        public SettingsView()
        {
            InitializeComponent();
        }
    }
}
