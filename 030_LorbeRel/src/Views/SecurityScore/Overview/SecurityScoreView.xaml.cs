using System.Windows.Controls;

namespace LorbeRel.Views.SecurityScore.Overview
{
    /// <summary>
    /// The view of SecurityScoreViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class SecurityScoreView : UserControl
    {
        public SecurityScoreView()
        {
            InitializeComponent();
        }
    }
}
