using System.Windows.Controls;

namespace LorbeRel.Views.DarkWebMonitor
{
    /// <summary>
    /// The view of TabViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class TabView : UserControl
    {
        public TabView()
        {
            InitializeComponent();
        }
    }
}
