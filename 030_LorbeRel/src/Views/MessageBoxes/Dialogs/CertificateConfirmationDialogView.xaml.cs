using System.Windows;

namespace LorbeRel.Views.MessageBoxes.Dialogs
{
    /// <summary>
    /// Interaction logic for CertificateConfirmationDialogView.xaml
    /// </summary>
    public partial class CertificateConfirmationDialogView : Window
    {
        /// <summary>
        /// The view of CertificateConfirmationDialogViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public CertificateConfirmationDialogView()
        {
            InitializeComponent();
        }
    }
}
