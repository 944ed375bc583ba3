using System.Windows.Controls;

namespace LorbeRel.Views.Meshnet.FileSharing.FileSharingTransfers
{
    /// <summary>
    /// The view of FileSharingTransfersPendingDownloadsViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class FileSharingTransfersPendingDownloadsView : UserControl
    {
        public FileSharingTransfersPendingDownloadsView()
        {
            InitializeComponent();
        }
    }
}
