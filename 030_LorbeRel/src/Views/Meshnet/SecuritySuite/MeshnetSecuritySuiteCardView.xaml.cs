using System.Windows.Controls;

namespace LorbeRel.Views.Meshnet.SecuritySuite
{
    /// <summary>
    /// The view of MeshnetSecuritySuiteCardViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class MeshnetSecuritySuiteCardView : UserControl
    {
        public MeshnetSecuritySuiteCardView()
        {
            InitializeComponent();
        }
    }
}
