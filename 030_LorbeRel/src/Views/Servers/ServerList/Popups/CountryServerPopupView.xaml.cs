using System.Windows;
using System.Windows.Controls;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Servers.ServerList.Popups;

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

        /// <summary>
        /// A city (or Fastest) row picks its entry.
        /// </summary>
        private void CityClicked(object sender, RoutedEventArgs e) =>
            ((CountryServerPopupViewModel)DataContext).SelectionChanged((IConnectionTarget)((FrameworkElement)sender).DataContext);
    }
}
