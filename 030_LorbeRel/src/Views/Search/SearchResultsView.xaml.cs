/*
 * Code-behind for the search results control, adding one behavior: when the servers list selection
 * changes, the newly selected item is scrolled into view.
 */
using System.Windows.Controls;

namespace LorbeRel.Views.Search
{
    /// <summary>
    ///     Interaction logic for SearchResultsView.xaml
    /// </summary>
    public partial class SearchResultsView : UserControl
    {
        public SearchResultsView()
        {
            InitializeComponent();
        }

        private void ServersListView_OnSelectionChanged(
            object sender,
            SelectionChangedEventArgs e)
        {
            ServersListView.ScrollIntoView(ServersListView.SelectedItem);
        }
    }
}
