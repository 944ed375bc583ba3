using System.Windows;
using System.Windows.Controls;
using LorbeRel.Application.ViewModels.ThreatProtection.Features.Web;
using LorbeRel.Core.Models.ThreatProtection;

namespace LorbeRel.Views.ThreatProtection.Features.Web
{
    /// <summary>
    /// The view of ThreatProtectionWebAllowedReferrersViewModel; bound by Caliburn.Micro convention. Its buttons call the model's
    /// methods that take their row or a cancellation token.
    /// </summary>
    public partial class ThreatProtectionWebAllowedReferrersView : UserControl
    {
        public ThreatProtectionWebAllowedReferrersView()
        {
            InitializeComponent();
        }

        private void ShowDetails_Click(object sender, RoutedEventArgs e)
        {
            ((ThreatProtectionWebAllowedReferrersViewModel)DataContext).ShowDetails((Referrer)((FrameworkElement)sender).DataContext);
        }
    }
}
