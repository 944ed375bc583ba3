using System.Windows.Controls;

namespace LorbeRel.Views.Status
{
    /// <summary>
    /// The view of StatusBoxContainerViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class StatusBoxContainerView : UserControl
    {
        public StatusBoxContainerView()
        {
            InitializeComponent();
        }
    }
}
