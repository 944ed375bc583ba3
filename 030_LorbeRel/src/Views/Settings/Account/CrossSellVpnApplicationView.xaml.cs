using System.Windows.Controls;

namespace LorbeRel.Views.Settings.Account
{
    /// <summary>
    /// Interaction logic for CrossSellVpnApplicationView.xaml
    /// </summary>
    public partial class CrossSellVpnApplicationView : UserControl
    {
        /// <summary>
        /// The view of CrossSellVpnApplicationViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public CrossSellVpnApplicationView()
        {
            InitializeComponent();
        }
    }
}
