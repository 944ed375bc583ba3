using System.Windows.Controls;

namespace LorbeRel.Views.Payments
{
    /// <summary>
    ///     Interaction logic for EmbeddedCheckoutView.xaml
    /// </summary>
    public partial class EmbeddedCheckoutView : UserControl
    {
        /// <summary>
        /// The embedded checkout page; bound by Caliburn.Micro convention.
        /// </summary>
        public EmbeddedCheckoutView()
        {
            InitializeComponent();
        }
    }
}
