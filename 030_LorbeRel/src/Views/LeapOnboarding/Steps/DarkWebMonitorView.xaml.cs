using System.Windows.Controls;

namespace LorbeRel.Views.LeapOnboarding.Steps
{
    /// <summary>
    /// The view of DarkWebMonitorViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class DarkWebMonitorView : UserControl
    {
        public DarkWebMonitorView()
        {
            InitializeComponent();
        }
    }
}
