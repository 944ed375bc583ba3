using System.Windows.Controls;

namespace LorbeRel.Views.SecurityScore.Features
{
    /// <summary>
    /// The view of DarkWebMonitorViewModel, DarkWebMonitorViewModel; bound by Caliburn.Micro convention. Its
    /// check box shows the row's state and runs its toggle.
    /// </summary>
    public partial class DarkWebMonitorView : UserControl
    {
        public DarkWebMonitorView()
        {
            InitializeComponent();
        }
    }
}
