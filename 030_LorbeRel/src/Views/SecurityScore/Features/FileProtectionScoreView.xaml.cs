using System.Windows.Controls;

namespace LorbeRel.Views.SecurityScore.Features
{
    /// <summary>
    /// The view of FileProtectionScoreViewModel; bound by Caliburn.Micro convention. Its check box shows the
    /// row's state and runs its toggle.
    /// </summary>
    public partial class FileProtectionScoreView : UserControl
    {
        public FileProtectionScoreView()
        {
            InitializeComponent();
        }
    }
}
