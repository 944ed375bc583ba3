using System.Windows.Controls;

namespace LorbeRel.Views.Settings.ThreatProtection.Pages
{
    /// <summary>
    /// The view of DisclaimerScreenViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class DisclaimerScreenView : UserControl
    {
        public DisclaimerScreenView()
        {
            InitializeComponent();
        }
    }
}
