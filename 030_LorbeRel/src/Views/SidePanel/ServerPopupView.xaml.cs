using System.Windows.Controls;

namespace LorbeRel.Views.SidePanel
{
    /// <summary>
    /// Interaction logic for ServerPopupView.xaml
    /// </summary>
    public partial class ServerPopupView : UserControl
    {
        /// <summary>
        /// The view of ServerPopup; bound by Caliburn.Micro convention.
        /// </summary>
        public ServerPopupView()
        {
            InitializeComponent();
        }
    }
}
