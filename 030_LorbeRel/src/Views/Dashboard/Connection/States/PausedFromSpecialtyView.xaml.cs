using System.Windows.Controls;

namespace LorbeRel.Views.Dashboard.Connection.States
{
    /// <summary>
    /// Interaction logic for PausedFromSpecialtyView.xaml
    /// </summary>
    public partial class PausedFromSpecialtyView : UserControl
    {
        /// <summary>
        /// The view of PausedFromSpecialtyViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public PausedFromSpecialtyView()
        {
            InitializeComponent();
        }
    }
}
