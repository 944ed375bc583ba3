using System.Windows.Controls;

namespace LorbeRel.Views.SecurityScore.Features
{
    /// <summary>
    /// The view of WebProtectionScoreViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class WebProtectionScoreView : UserControl
    {
        public WebProtectionScoreView()
        {
            InitializeComponent();
        }
    }
}
