using System.Windows;
using System.Windows.Controls;
using LorbeRel.Application.Core.ViewModels.BreachScanner;

namespace LorbeRel.Views.BreachScanner.BreachScannerTabs
{
    /// <summary>
    /// The view of LeaksViewModel; bound by Caliburn.Micro convention. Each leak's button clears its row.
    /// </summary>
    public partial class LeaksView : UserControl
    {
        public LeaksView()
        {
            InitializeComponent();
        }

        private void ClearBreach_Click(object sender, RoutedEventArgs e)
        {
            ((BreachScannerBreachInteractive)((FrameworkElement)sender).DataContext).ClearBreach();
        }
    }
}
