using System.Windows.Controls;

namespace LorbeRel.Views.SecurityScore
{
    /// <summary>
    /// The view of SecurityScoreConductorViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class SecurityScoreConductorView : UserControl
    {
        public SecurityScoreConductorView()
        {
            InitializeComponent();
        }
    }
}
