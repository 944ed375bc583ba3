using System.Windows.Controls;

namespace LorbeRel.Views.FileSharing
{
    /// <summary>
    /// The view of FileSharingOffViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class FileSharingOffView : UserControl
    {
        public FileSharingOffView()
        {
            InitializeComponent();
        }
    }
}
