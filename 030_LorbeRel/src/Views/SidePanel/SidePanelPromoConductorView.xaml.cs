/*
 * Code-behind whose constructor only loads the control's XAML markup; the control defines no
 * properties or handlers.
 */
using System.Windows.Controls;

namespace LorbeRel.Views.SidePanel
{
    /// <summary>
    ///     Interaction logic for SidePanelPromoConductorView.xaml
    /// </summary>
    public partial class SidePanelPromoConductorView : UserControl
    {
        public SidePanelPromoConductorView()
        {
            InitializeComponent();
        }
    }
}
