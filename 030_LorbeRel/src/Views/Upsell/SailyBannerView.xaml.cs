using System.Windows.Controls;

namespace LorbeRel.Views.Upsell
{
    /// <summary>
    /// Interaction logic for SailyBannerView.xaml
    /// </summary>
    public partial class SailyBannerView : UserControl
    {
        /// <summary>
        /// The view of SailyBannerViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public SailyBannerView()
        {
            InitializeComponent();
        }
    }
}
