using System.Windows.Controls;

namespace LorbeRel.Views.SecurityScore.Overview
{
    /// <summary>
    /// The view of SecurityScoreHeaderViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class SecurityScoreHeaderView : UserControl
    {
        public SecurityScoreHeaderView()
        {
            InitializeComponent();
        }
    }
}
