using System.Windows.Controls;

namespace LorbeRel.Views.Meshnet.SecuritySuite
{
    /// <summary>
    /// The view of MeshnetDashboardSecuritySuiteCardViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class MeshnetDashboardSecuritySuiteCardView : UserControl
    {
        public MeshnetDashboardSecuritySuiteCardView()
        {
            InitializeComponent();
        }
    }
}
