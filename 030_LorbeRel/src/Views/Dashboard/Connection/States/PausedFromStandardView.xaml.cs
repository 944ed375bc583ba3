using System.Windows.Controls;

namespace LorbeRel.Views.Dashboard.Connection.States
{
    /// <summary>
    /// Interaction logic for PausedFromStandardView.xaml
    /// </summary>
    public partial class PausedFromStandardView : UserControl
    {
        /// <summary>
        /// The view of PausedFromStandardViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public PausedFromStandardView()
        {
            InitializeComponent();
        }
    }
}
