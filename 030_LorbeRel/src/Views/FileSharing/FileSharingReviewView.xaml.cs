using System.Windows.Controls;

namespace LorbeRel.Views.FileSharing
{
    /// <summary>
    /// The view of FileSharingReviewViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class FileSharingReviewView : UserControl
    {
        public FileSharingReviewView()
        {
            InitializeComponent();
        }
    }
}
