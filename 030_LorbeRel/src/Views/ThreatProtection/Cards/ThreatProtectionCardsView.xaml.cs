using System.Windows.Controls;

namespace LorbeRel.Views.ThreatProtection.Cards
{
    /// <summary>
    /// Interaction logic for ThreatProtectionCardsView.xaml
    /// </summary>
    public partial class ThreatProtectionCardsView : UserControl
    {
        /// <summary>
        /// The view of ThreatProtectionCardsViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public ThreatProtectionCardsView()
        {
            InitializeComponent();
        }
    }
}
