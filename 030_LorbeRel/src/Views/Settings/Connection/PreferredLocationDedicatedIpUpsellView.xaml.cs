using System.Windows.Controls;

namespace LorbeRel.Views.Settings.Connection
{
    /// <summary>
    /// The view of PreferredLocationDedicatedIpUpsellViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class PreferredLocationDedicatedIpUpsellView : UserControl
    {
        public PreferredLocationDedicatedIpUpsellView()
        {
            InitializeComponent();
        }
    }
}
