using System.Windows.Controls;

namespace LorbeRel.Views.DarkWebMonitor.Tabs
{
    /// <summary>
    /// The view of ArchiveViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class ArchiveView : UserControl
    {
        public ArchiveView()
        {
            InitializeComponent();
        }
    }
}
