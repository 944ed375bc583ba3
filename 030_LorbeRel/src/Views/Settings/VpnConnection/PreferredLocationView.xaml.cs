using System.Windows.Controls;

namespace LorbeRel.Views.Settings.VpnConnection
{
    /// <summary>
    /// The view of PreferredLocationViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class PreferredLocationView : UserControl
    {
        public PreferredLocationView()
        {
            InitializeComponent();
        }
    }
}
