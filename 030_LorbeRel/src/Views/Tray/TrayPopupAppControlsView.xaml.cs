using System.Windows.Controls;

namespace LorbeRel.Views.Tray
{
    /// <summary>
    /// Interaction logic for TrayPopupAppControlsView.xaml
    /// </summary>
    public partial class TrayPopupAppControlsView : UserControl
    {
        /// <summary>
        /// The view of TrayPopupAppControlsViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public TrayPopupAppControlsView()
        {
            InitializeComponent();
        }
    }
}
