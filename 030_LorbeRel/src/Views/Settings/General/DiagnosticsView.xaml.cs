using System.Windows.Controls;

namespace LorbeRel.Views.Settings.General
{
    /// <summary>
    /// Interaction logic for DiagnosticsView.xaml
    /// </summary>
    public partial class DiagnosticsView : UserControl
    {
        /// <summary>
        /// The view of DiagnosticsViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public DiagnosticsView()
        {
            InitializeComponent();
        }
    }
}
