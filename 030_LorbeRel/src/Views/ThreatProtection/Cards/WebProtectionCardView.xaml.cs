using System.Windows.Controls;

namespace LorbeRel.Views.ThreatProtection.Cards
{
    /// <summary>
    /// Interaction logic for WebProtectionCardView.xaml
    /// </summary>
    public partial class WebProtectionCardView : UserControl
    {
        /// <summary>
        /// The view of WebProtectionCardViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public WebProtectionCardView()
        {
            InitializeComponent();
        }
    }
}
