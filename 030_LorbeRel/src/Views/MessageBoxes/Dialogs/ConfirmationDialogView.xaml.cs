using System.Windows;

namespace LorbeRel.Views.MessageBoxes.Dialogs
{
    /// <summary>
    /// Interaction logic for ConfirmationDialogView.xaml
    /// </summary>
    public partial class ConfirmationDialogView : Window
    {
        /// <summary>
        /// The view of ConfirmationDialogViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public ConfirmationDialogView()
        {
            InitializeComponent();
        }
    }
}
