using System.Windows.Controls;

namespace LorbeRel.Views.FileSharing
{
    /// <summary>
    /// The view of FileSharingHistoryViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class FileSharingHistoryView : UserControl
    {
        public FileSharingHistoryView()
        {
            InitializeComponent();
        }
    }
}
