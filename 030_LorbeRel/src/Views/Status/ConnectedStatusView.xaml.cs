using System.Windows;
using System.Windows.Controls;
using LorbeRel.Application.Core.ViewModels.Status;

namespace LorbeRel.Views.Status
{
    /// <summary>
    /// The view of ConnectedStatusViewModel; bound by Caliburn.Micro convention. Its pause button opens the
    /// model's pause popup at the button.
    /// </summary>
    public partial class ConnectedStatusView : UserControl
    {
        public ConnectedStatusView()
        {
            InitializeComponent();
        }

        private void Pause_Click(object sender, RoutedEventArgs e)
        {
            ((ConnectedStatusViewModel)DataContext).Pause(sender, sender);
        }
    }
}
