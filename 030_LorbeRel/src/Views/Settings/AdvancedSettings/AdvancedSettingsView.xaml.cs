using System.Windows.Controls;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Views.Settings.AdvancedSettings
{
    public partial class AdvancedSettingsView
    {
    }
}
