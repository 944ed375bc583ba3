using System.Windows.Controls;

namespace LorbeRel.Views.Settings
{
    /// <summary>
    /// Interaction logic for SettingsOverviewView.xaml
    /// </summary>
    public partial class SettingsOverviewView : UserControl
    {
        /// <summary>
        /// The view of SettingsOverviewViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public SettingsOverviewView()
        {
            InitializeComponent();
        }
    }
}
