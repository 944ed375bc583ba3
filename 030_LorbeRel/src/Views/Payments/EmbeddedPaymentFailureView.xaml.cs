using System.Windows.Controls;

namespace LorbeRel.Views.Payments
{
    /// <summary>
    ///     Interaction logic for EmbeddedPaymentFailureView.xaml
    /// </summary>
    public partial class EmbeddedPaymentFailureView : UserControl
    {
        /// <summary>
        /// Shown inside the client after a failed payment.
        /// </summary>
        public EmbeddedPaymentFailureView()
        {
            InitializeComponent();
        }
    }
}
