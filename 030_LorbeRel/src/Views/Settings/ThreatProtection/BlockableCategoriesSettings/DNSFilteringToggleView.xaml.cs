using System.Windows.Controls;

namespace LorbeRel.Views.Settings.ThreatProtection.BlockableCategoriesSettings
{
    /// <summary>
    /// The view of DNSFilteringToggleViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class DNSFilteringToggleView : UserControl
    {
        public DNSFilteringToggleView()
        {
            InitializeComponent();
        }
    }
}
