using System.Windows.Controls;

namespace LorbeRel.Views.Expiration
{
    /// <summary>
    /// Interaction logic for CreditCardExpirationView.xaml
    /// </summary>
    public partial class CreditCardExpirationView : UserControl
    {
        /// <summary>
        /// The view of CreditCardExpirationViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public CreditCardExpirationView()
        {
            InitializeComponent();
        }
    }
}
