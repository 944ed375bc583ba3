using System.Windows.Controls;

namespace LorbeRel.Views.ThreatProtection.Cards
{
    /// <summary>
    /// Interaction logic for FileProtectionCardView.xaml
    /// </summary>
    public partial class FileProtectionCardView : UserControl
    {
        /// <summary>
        /// The view of FileProtectionCardViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public FileProtectionCardView()
        {
            InitializeComponent();
        }
    }
}
