using System.Windows.Controls;

namespace LorbeRel.Views.Servers.ServerList.Popups
{
    /// <summary>
    /// Interaction logic for SpecialtyServerPopupView.xaml
    /// </summary>
    public partial class SpecialtyServerPopupView : UserControl
    {
        /// <summary>
        /// The view of SpecialtyServerPopupViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public SpecialtyServerPopupView()
        {
            InitializeComponent();
        }
    }
}
