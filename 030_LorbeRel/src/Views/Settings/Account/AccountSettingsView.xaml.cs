using System.Windows.Controls;

namespace LorbeRel.Views.Settings.Account
{
    /// <summary>
    /// Interaction logic for AccountSettingsView.xaml
    /// </summary>
    public partial class AccountSettingsView : UserControl
    {
        /// <summary>
        /// The view of AccountSettingsViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public AccountSettingsView()
        {
            InitializeComponent();
        }
    }
}
