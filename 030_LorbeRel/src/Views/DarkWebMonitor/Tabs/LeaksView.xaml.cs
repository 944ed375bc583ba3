using System.Windows;
using System.Windows.Controls;
using LorbeRel.Application.ViewModels.DarkWebMonitor;
using LorbeRel.Application.ViewModels.DarkWebMonitor.Tabs;
using LorbeRel.Core.Models.DarkWebMonitor;

namespace LorbeRel.Views.DarkWebMonitor.Tabs
{
    /// <summary>
    /// The view of LeaksViewModel; bound by Caliburn.Micro convention. Each leak's button moves its row to
    /// the archive through the tabs screen that conducts this tab.
    /// </summary>
    public partial class LeaksView : UserControl
    {
        public LeaksView()
        {
            InitializeComponent();
        }

        private async void OnMoveToArchiveClick_Click(object sender, RoutedEventArgs e)
        {
            await ((TabViewModel)((LeaksViewModel)DataContext).Parent).OnMoveToArchiveClick((DarkWebMonitorBreach)((FrameworkElement)sender).DataContext);
        }
    }
}
