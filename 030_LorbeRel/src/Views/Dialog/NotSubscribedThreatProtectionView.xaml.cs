using System.Windows.Controls;

namespace LorbeRel.Views.Dialog
{
    /// <summary>
    /// Interaction logic for NotSubscribedThreatProtectionView.xaml
    /// </summary>
    public partial class NotSubscribedThreatProtectionView : UserControl
    {
        /// <summary>
        /// The view of NotSubscribedThreatProtectionViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public NotSubscribedThreatProtectionView()
        {
            InitializeComponent();
        }
    }
}
