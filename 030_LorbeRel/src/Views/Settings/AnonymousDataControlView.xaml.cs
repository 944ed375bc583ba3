using System.Windows.Controls;

namespace LorbeRel.Views.Settings
{
    /// <summary>
    /// The view of AnonymousDataControlViewModel; bound by Caliburn.Micro convention.
    /// </summary>
    public partial class AnonymousDataControlView : UserControl
    {
        public AnonymousDataControlView()
        {
            InitializeComponent();
        }
    }
}
