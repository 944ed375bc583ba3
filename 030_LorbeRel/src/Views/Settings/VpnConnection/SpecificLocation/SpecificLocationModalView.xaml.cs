using System.Windows.Controls;

namespace LorbeRel.Views.Settings.VpnConnection.SpecificLocation
{
    /// <summary>
    /// The view of SpecificLocationModalViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class SpecificLocationModalView : UserControl
    {
        public SpecificLocationModalView()
        {
            InitializeComponent();
        }
    }
}
