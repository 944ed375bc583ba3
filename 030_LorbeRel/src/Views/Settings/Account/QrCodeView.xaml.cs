using System.Windows.Controls;

namespace LorbeRel.Views.Settings.Account
{
    /// <summary>
    /// Interaction logic for QrCodeView.xaml
    /// </summary>
    public partial class QrCodeView : UserControl
    {
        /// <summary>
        /// The view of QrCodeViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public QrCodeView()
        {
            InitializeComponent();
        }
    }
}
