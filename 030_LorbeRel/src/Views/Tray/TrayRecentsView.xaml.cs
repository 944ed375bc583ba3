using System.Windows.Controls;

namespace LorbeRel.Views.Tray
{
    /// <summary>
    /// Interaction logic for TrayRecentsView.xaml
    /// </summary>
    public partial class TrayRecentsView : UserControl
    {
        /// <summary>
        /// The view of TrayRecentsViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public TrayRecentsView()
        {
            InitializeComponent();
        }
    }
}
