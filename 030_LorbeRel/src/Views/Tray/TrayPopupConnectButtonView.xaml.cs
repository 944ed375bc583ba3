using System.Windows.Controls;

namespace LorbeRel.Views.Tray
{
    /// <summary>
    /// The view of TrayPopupConnectButtonViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class TrayPopupConnectButtonView : UserControl
    {
        public TrayPopupConnectButtonView()
        {
            InitializeComponent();
        }
    }
}
