using System.Windows;

namespace LorbeRel.Views.MessageBoxes.Dialogs
{
    /// <summary>
    /// Interaction logic for ConfirmationDialogWithCheckBoxView.xaml
    /// </summary>
    public partial class ConfirmationDialogWithCheckBoxView : Window
    {
        /// <summary>
        /// The view of ConfirmationDialogWithCheckBoxViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public ConfirmationDialogWithCheckBoxView()
        {
            InitializeComponent();
        }
    }
}
