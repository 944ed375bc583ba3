using System.Windows.Controls;

namespace LorbeRel.Views.FileSharing
{
    /// <summary>
    /// The view of FileSharingTabContainerViewModel; bound by Caliburn.Micro convention: it shows the active page.
    /// </summary>
    public partial class FileSharingTabContainerView : UserControl
    {
        public FileSharingTabContainerView()
        {
            InitializeComponent();
        }
    }
}
