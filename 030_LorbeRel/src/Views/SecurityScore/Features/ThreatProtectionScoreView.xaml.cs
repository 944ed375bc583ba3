using System.Windows.Controls;

namespace LorbeRel.Views.SecurityScore.Features
{
    /// <summary>
    /// The view of ThreatProtectionScoreViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class ThreatProtectionScoreView : UserControl
    {
        public ThreatProtectionScoreView()
        {
            InitializeComponent();
        }
    }
}
