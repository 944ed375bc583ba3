using System.Windows;

namespace LorbeRel.Views.MessageBoxes.Dialogs
{
    /// <summary>
    /// Interaction logic for LiteReconnectDialogView.xaml
    /// </summary>
    public partial class LiteReconnectDialogView : Window
    {
        /// <summary>
        /// The view of LiteReconnectDialogViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public LiteReconnectDialogView()
        {
            InitializeComponent();
        }
    }
}
