using System.Windows.Controls;

namespace LorbeRel.Views.Servers
{
    /// <summary>
    /// Interaction logic for CountryView.xaml
    /// </summary>
    public partial class CountryView : UserControl
    {
        /// <summary>
        /// The view of CountryViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public CountryView()
        {
            InitializeComponent();
        }
    }
}
