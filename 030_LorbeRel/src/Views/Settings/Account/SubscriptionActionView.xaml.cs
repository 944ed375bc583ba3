using System.Windows.Controls;

namespace LorbeRel.Views.Settings.Account
{
    /// <summary>
    /// Interaction logic for SubscriptionActionView.xaml
    /// </summary>
    public partial class SubscriptionActionView : UserControl
    {
        /// <summary>
        /// The view of SubscriptionActionViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public SubscriptionActionView()
        {
            InitializeComponent();
        }
    }
}
