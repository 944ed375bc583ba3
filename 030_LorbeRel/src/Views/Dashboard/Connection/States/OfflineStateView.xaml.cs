using System.Windows.Controls;

namespace LorbeRel.Views.Dashboard.Connection.States
{
    /// <summary>
    /// Interaction logic for OfflineStateView.xaml
    /// </summary>
    public partial class OfflineStateView : UserControl
    {
        /// <summary>
        /// The view of OfflineStateViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public OfflineStateView()
        {
            InitializeComponent();
        }
    }
}
