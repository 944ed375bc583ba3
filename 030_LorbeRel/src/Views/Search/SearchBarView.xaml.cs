using System.Windows.Controls;

namespace LorbeRel.Views.Search
{
    /// <summary>
    /// Interaction logic for SearchBarView.xaml
    /// </summary>
    public partial class SearchBarView : UserControl
    {
        /// <summary>
        /// Search input is bound to its view model through XAML conventions.
        /// </summary>
        public SearchBarView()
        {
            InitializeComponent();
        }
    }
}
