/*
 * Code-behind that only loads the XAML-defined settings container.
 */
using System.Windows.Controls;

namespace LorbeRel.Views.Settings
{
    public partial class SettingsContainerView 
    {
        public SettingsContainerView()
        {
            InitializeComponent();
        }
    }
}
