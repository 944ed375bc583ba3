using System.Windows.Controls;

namespace LorbeRel.Views.Dashboard.Connection.States
{
    /// <summary>
    /// The view of BasePausedViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class BasePausedView : UserControl
    {
        public BasePausedView()
        {
            InitializeComponent();
        }
    }
}
