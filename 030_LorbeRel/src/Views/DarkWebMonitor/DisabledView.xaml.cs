using System.Windows.Controls;

namespace LorbeRel.Views.DarkWebMonitor
{
    /// <summary>
    /// The view of DisabledViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class DisabledView : UserControl
    {
        public DisabledView()
        {
            InitializeComponent();
        }
    }
}
