/*
 * Code-behind for the settings tab view; its constructor only loads the XAML-defined content.
 */
using System.Windows.Controls;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Views.Settings.AdvancedSettings;
using LorbeRel.Views.Settings.Legacy;

namespace LorbeRel.Views.Settings
{
    public partial class SettingsTabView
    {
        public SettingsTabView()
        {
            InitializeComponent();
        }
    }
}
