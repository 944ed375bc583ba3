using System.Windows.Controls;

namespace LorbeRel.Views.Meshnet.FileSharing.FileSharingTransfers
{
    /// <summary>
    /// The view of FileSharingTransfersSentViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class FileSharingTransfersSentView : UserControl
    {
        public FileSharingTransfersSentView()
        {
            InitializeComponent();
        }
    }
}
