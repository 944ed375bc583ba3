using System.Windows.Controls;

namespace LorbeRel.Views.Settings.Connection
{
    /// <summary>
    /// Interaction logic for ProtocolSelectionView.xaml
    /// </summary>
    public partial class ProtocolSelectionView : UserControl
    {
        /// <summary>
        /// The view of ProtocolSelectionViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public ProtocolSelectionView()
        {
            InitializeComponent();
        }
    }
}
