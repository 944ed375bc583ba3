using System.Windows.Controls;

namespace LorbeRel.Views.Servers.ServerList.Popups
{
    /// <summary>
    /// Interaction logic for CountryServerPopupView.xaml
    /// </summary>
    public partial class CountryServerPopupView : UserControl
    {
        /// <summary>
        /// The view of CountryServerPopupViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public CountryServerPopupView()
        {
            InitializeComponent();
        }
    }
}
