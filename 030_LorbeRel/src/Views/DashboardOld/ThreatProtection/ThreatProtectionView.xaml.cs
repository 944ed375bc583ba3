using System.Windows.Controls;

namespace LorbeRel.Views.DashboardOld.ThreatProtection
{
    /// <summary>
    /// The view of ThreatProtectionViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class ThreatProtectionView : UserControl
    {
        public ThreatProtectionView()
        {
            InitializeComponent();
        }
    }
}
