using System.Windows.Controls;

namespace LorbeRel.Views.SecurityScore.Features
{
    /// <summary>
    /// The view of FileProtectionScoreViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class FileProtectionScoreView : UserControl
    {
        public FileProtectionScoreView()
        {
            InitializeComponent();
        }
    }
}
