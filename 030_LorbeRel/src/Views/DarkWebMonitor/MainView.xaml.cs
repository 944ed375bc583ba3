using System.Windows.Controls;

namespace LorbeRel.Views.DarkWebMonitor
{
    /// <summary>
    /// The view of MainViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class MainView : UserControl
    {
        public MainView()
        {
            InitializeComponent();
        }
    }
}
