using System.Windows.Controls;

namespace LorbeRel.Views.DarkWebMonitor
{
    /// <summary>
    /// The view of MainViewModel; bound by Caliburn.Micro convention. Its check box shows the monitor's state
    /// and runs its toggle.
    /// </summary>
    public partial class MainView : UserControl
    {
        public MainView()
        {
            InitializeComponent();
        }
    }
}
