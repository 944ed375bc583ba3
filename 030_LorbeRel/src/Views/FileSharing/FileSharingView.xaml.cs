using System.Windows.Controls;

namespace LorbeRel.Views.FileSharing
{
    /// <summary>
    /// The view of FileSharingViewModel; bound by Caliburn.Micro convention: it shows the active page.
    /// </summary>
    public partial class FileSharingView : UserControl
    {
        public FileSharingView()
        {
            InitializeComponent();
        }
    }
}
