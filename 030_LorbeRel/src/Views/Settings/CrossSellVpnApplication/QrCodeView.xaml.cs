using System.Windows.Controls;

namespace LorbeRel.Views.Settings.CrossSellVpnApplication
{
    /// <summary>
    /// The view of QrCodeViewModel, QrCodeViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class QrCodeView : UserControl
    {
        public QrCodeView()
        {
            InitializeComponent();
        }
    }
}
