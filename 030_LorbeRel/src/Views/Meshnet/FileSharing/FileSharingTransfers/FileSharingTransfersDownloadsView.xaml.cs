using System.Windows.Controls;

namespace LorbeRel.Views.Meshnet.FileSharing.FileSharingTransfers
{
    /// <summary>
    /// The view of FileSharingTransfersDownloadsViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class FileSharingTransfersDownloadsView : UserControl
    {
        public FileSharingTransfersDownloadsView()
        {
            InitializeComponent();
        }
    }
}
