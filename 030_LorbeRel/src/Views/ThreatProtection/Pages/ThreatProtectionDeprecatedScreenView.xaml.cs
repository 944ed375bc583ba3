using System.Windows.Controls;

namespace LorbeRel.Views.ThreatProtection.Pages
{
    /// <summary>
    /// The view of ThreatProtectionDeprecatedScreenViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class ThreatProtectionDeprecatedScreenView : UserControl
    {
        public ThreatProtectionDeprecatedScreenView()
        {
            InitializeComponent();
        }
    }
}
