using System.Windows.Controls;

namespace LorbeRel.Views.Search
{
    /// <summary>
    /// Interaction logic for SearchRegionResultView.xaml
    /// </summary>
    public partial class SearchRegionResultView : UserControl
    {
        /// <summary>
        /// The view of SearchRegionResultViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public SearchRegionResultView()
        {
            InitializeComponent();
        }
    }
}
