using System.Windows.Controls;

namespace LorbeRel.Views.UcpDarkWebMonitor
{
    /// <summary>
    /// The view of NoLeaksViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class NoLeaksView : UserControl
    {
        public NoLeaksView()
        {
            InitializeComponent();
        }
    }
}
