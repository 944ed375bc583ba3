using System.Windows.Controls;

namespace LorbeRel.Views.Settings
{
    /// <summary>
    /// The view of DiagnosticsViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class DiagnosticsView : UserControl
    {
        public DiagnosticsView()
        {
            InitializeComponent();
        }
    }
}
