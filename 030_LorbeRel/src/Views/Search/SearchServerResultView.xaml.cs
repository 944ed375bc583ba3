using System.Windows.Controls;

namespace LorbeRel.Views.Search
{
    /// <summary>
    /// Interaction logic for SearchServerResultView.xaml
    /// </summary>
    public partial class SearchServerResultView : UserControl
    {
        /// <summary>
        /// The view of SearchServerResultViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public SearchServerResultView()
        {
            InitializeComponent();
        }
    }
}
