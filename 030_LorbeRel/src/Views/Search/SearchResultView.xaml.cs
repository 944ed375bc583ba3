using System.Windows.Controls;

namespace LorbeRel.Views.Search
{
    /// <summary>
    /// The view of SearchResultViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class SearchResultView : UserControl
    {
        public SearchResultView()
        {
            InitializeComponent();
        }
    }
}
