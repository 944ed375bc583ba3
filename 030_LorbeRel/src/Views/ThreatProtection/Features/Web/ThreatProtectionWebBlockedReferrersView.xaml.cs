using System.Windows;
using System.Windows.Controls;
using LorbeRel.Application.ViewModels.ThreatProtection.Features.Web;
using LorbeRel.Core.Models.ThreatProtection;

namespace LorbeRel.Views.ThreatProtection.Features.Web
{
    /// <summary>
    /// The view of ThreatProtectionWebBlockedReferrersViewModel; bound by Caliburn.Micro convention. Its buttons call the model's
    /// methods that take their row or a cancellation token.
    /// </summary>
    public partial class ThreatProtectionWebBlockedReferrersView : UserControl
    {
        public ThreatProtectionWebBlockedReferrersView()
        {
            InitializeComponent();
        }

        private void ShowDetails_Click(object sender, RoutedEventArgs e)
        {
            ((ThreatProtectionWebBlockedReferrersViewModel)DataContext).ShowDetails((Referrer)((FrameworkElement)sender).DataContext);
        }
    }
}
