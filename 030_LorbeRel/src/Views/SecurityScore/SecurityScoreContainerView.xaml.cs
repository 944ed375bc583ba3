using System.Windows.Controls;

namespace LorbeRel.Views.SecurityScore
{
    /// <summary>
    /// The view of SecurityScoreContainerViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class SecurityScoreContainerView : UserControl
    {
        public SecurityScoreContainerView()
        {
            InitializeComponent();
        }
    }
}
