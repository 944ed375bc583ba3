using System.Windows.Controls;

namespace LorbeRel.Views.SidePanel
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
