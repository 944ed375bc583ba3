using System.Windows.Controls;

namespace LorbeRel.Views.Settings.VpnConnection
{
    /// <summary>
    /// The view of AddAppsModalViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class AddAppsModalView : UserControl
    {
        public AddAppsModalView()
        {
            InitializeComponent();
        }
    }
}
