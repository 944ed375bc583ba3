using System.Windows.Controls;

namespace LorbeRel.Views.Settings.Account
{
    /// <summary>
    /// Interaction logic for BillingAlertView.xaml
    /// </summary>
    public partial class BillingAlertView : UserControl
    {
        /// <summary>
        /// The view of BillingAlertViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public BillingAlertView()
        {
            InitializeComponent();
        }
    }
}
