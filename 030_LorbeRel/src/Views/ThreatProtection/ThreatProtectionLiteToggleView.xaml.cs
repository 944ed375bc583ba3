using System.Windows.Controls;

namespace LorbeRel.Views.ThreatProtection
{
    /// <summary>
    /// The view of ThreatProtectionLiteToggleViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class ThreatProtectionLiteToggleView : UserControl
    {
        public ThreatProtectionLiteToggleView()
        {
            InitializeComponent();
        }
    }
}
