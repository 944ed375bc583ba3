/*
 * Code-behind whose constructor only loads the control's XAML-defined content.
 */
using System.Windows.Controls;

namespace LorbeRel.Views.Map
{
    public partial class MapContainerView: UserControl
    {
        public MapContainerView()
        {
            InitializeComponent();
        }
    }
}
