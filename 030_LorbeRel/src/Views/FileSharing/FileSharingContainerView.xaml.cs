using System.Windows.Controls;

namespace LorbeRel.Views.FileSharing
{
    /// <summary>
    /// The view of FileSharingContainerViewModel; bound by Caliburn.Micro convention: it shows the active page.
    /// </summary>
    public partial class FileSharingContainerView : UserControl
    {
        public FileSharingContainerView()
        {
            InitializeComponent();
        }
    }
}
