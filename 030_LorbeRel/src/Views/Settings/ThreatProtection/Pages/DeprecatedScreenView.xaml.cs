using System.Windows.Controls;

namespace LorbeRel.Views.Settings.ThreatProtection.Pages
{
    /// <summary>
    /// The view of DeprecatedScreenViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class DeprecatedScreenView : UserControl
    {
        public DeprecatedScreenView()
        {
            InitializeComponent();
        }
    }
}
