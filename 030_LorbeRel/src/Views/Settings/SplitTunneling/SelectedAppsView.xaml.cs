using System.Windows.Controls;

namespace LorbeRel.Views.Settings.SplitTunneling
{
    /// <summary>
    /// Interaction logic for SelectedAppsView.xaml
    /// </summary>
    public partial class SelectedAppsView : UserControl
    {
        /// <summary>
        /// The view of SelectedAppsViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public SelectedAppsView()
        {
            InitializeComponent();
        }
    }
}
