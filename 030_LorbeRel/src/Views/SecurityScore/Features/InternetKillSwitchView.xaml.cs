using System.Windows.Controls;

namespace LorbeRel.Views.SecurityScore.Features
{
    /// <summary>
    /// The view of InternetKillSwitchViewModel, InternetKillSwitchViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class InternetKillSwitchView : UserControl
    {
        public InternetKillSwitchView()
        {
            InitializeComponent();
        }
    }
}
