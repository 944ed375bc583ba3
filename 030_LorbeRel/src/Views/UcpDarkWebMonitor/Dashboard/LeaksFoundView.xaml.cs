using System.Windows.Controls;

namespace LorbeRel.Views.UcpDarkWebMonitor.Dashboard
{
    /// <summary>
    /// The view of LeaksFoundViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class LeaksFoundView : UserControl
    {
        public LeaksFoundView()
        {
            InitializeComponent();
        }
    }
}
