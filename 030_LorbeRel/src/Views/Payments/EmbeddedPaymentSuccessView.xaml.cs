/*
 * Code-behind that only loads the control's XAML-defined content and holds no logic of its own.
 */
using System.Windows.Controls;

namespace LorbeRel.Views.Payments
{
    /// <summary>
    ///     Interaction logic for EmbeddedPaymentSuccessView.xaml
    /// </summary>
    public partial class EmbeddedPaymentSuccessView : UserControl
    {
        public EmbeddedPaymentSuccessView()
        {
            InitializeComponent();
        }
    }
}
