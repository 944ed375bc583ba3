using System.Windows.Controls;

namespace LorbeRel.Views.Search
{
    /// <summary>
    /// Interaction logic for SearchGroupResultView.xaml
    /// </summary>
    public partial class SearchGroupResultView : UserControl
    {
        /// <summary>
        /// The view of SearchGroupResultViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public SearchGroupResultView()
        {
            InitializeComponent();
        }
    }
}
