using System.Windows.Controls;

namespace LorbeRel.Views.UcpDarkWebMonitor
{
    /// <summary>
    /// The view of EnabledViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class EnabledView : UserControl
    {
        public EnabledView()
        {
            InitializeComponent();
        }
    }
}
