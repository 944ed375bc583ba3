using System.Windows.Controls;

namespace LorbeRel.Views.Settings.CrossSellVpnApplication
{
    /// <summary>
    /// The view of CrossSellVpnApplicationViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class CrossSellVpnApplicationView : UserControl
    {
        public CrossSellVpnApplicationView()
        {
            InitializeComponent();
        }
    }
}
