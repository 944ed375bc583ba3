using System.Windows;

namespace LorbeRel.Views.MessageBoxes.Dialogs
{
    /// <summary>
    /// Interaction logic for AutoConnectProtocolDialogView.xaml
    /// </summary>
    public partial class AutoConnectProtocolDialogView : Window
    {
        /// <summary>
        /// The view of AutoConnectProtocolDialogViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public AutoConnectProtocolDialogView()
        {
            InitializeComponent();
        }
    }
}
