/*
 * Code-behind whose click handlers each take the row's EmailListItem from the clicked element's
 * DataContext. Each then awaits the matching method on the view's EnabledViewModel. Both casts
 * require those exact DataContext types, and any other type throws InvalidCastException.
 */
using System.Windows;
using System.Windows.Controls;
using LorbeRel.Application.ViewModels.DarkWebMonitor;
using LorbeRel.Application.ViewModels.DarkWebMonitor.Models;

namespace LorbeRel.Views.DarkWebMonitor
{
    /// <summary>
    /// The view of EnabledViewModel; bound by Caliburn.Micro convention. Its row buttons call the model's
    /// item methods with their row.
    /// </summary>
    public partial class EnabledView : UserControl
    {
        public EnabledView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The handlers are async void, as WPF event handlers must be. An exception from the
        /// awaited call is therefore rethrown on the dispatcher instead of being returned.
        /// </summary>
        private async void NavigateToBreachesTabs_Click(object sender, RoutedEventArgs e)
        {
            await ((EnabledViewModel)DataContext).NavigateToBreachesTabs((EmailListItem)((FrameworkElement)sender).DataContext);
        }

        private async void VerifyEmail_Click(object sender, RoutedEventArgs e)
        {
            await ((EnabledViewModel)DataContext).VerifyEmail((EmailListItem)((FrameworkElement)sender).DataContext);
        }

        private async void RemoveEmail_Click(object sender, RoutedEventArgs e)
        {
            await ((EnabledViewModel)DataContext).RemoveEmail((EmailListItem)((FrameworkElement)sender).DataContext);
        }
    }
}
