using System.Windows.Controls;

namespace LorbeRel.Views.FileSharing
{
    /// <summary>
    /// Interaction logic for FileSharingDashboardView.xaml
    /// </summary>
    public partial class FileSharingDashboardView : UserControl
    {
        /// <summary>
        /// The view of FileSharingDashboardViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public FileSharingDashboardView()
        {
            InitializeComponent();
        }
    }
}
