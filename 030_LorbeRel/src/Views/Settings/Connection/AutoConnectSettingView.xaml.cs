using System.Windows.Controls;

namespace LorbeRel.Views.Settings.Connection
{
    /// <summary>
    /// Interaction logic for AutoConnectSettingView.xaml
    /// </summary>
    public partial class AutoConnectSettingView : UserControl
    {
        /// <summary>
        /// The view of AutoConnectSettingViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public AutoConnectSettingView()
        {
            InitializeComponent();
        }
    }
}
