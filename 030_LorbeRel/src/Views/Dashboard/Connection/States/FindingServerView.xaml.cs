using System.Windows.Controls;

namespace LorbeRel.Views.Dashboard.Connection.States
{
    /// <summary>
    /// Interaction logic for FindingServerView.xaml
    /// </summary>
    public partial class FindingServerView : UserControl
    {
        /// <summary>
        /// The view of FindingServerViewModel; bound by Caliburn.Micro convention.
        /// </summary>
        public FindingServerView()
        {
            InitializeComponent();
        }
    }
}
