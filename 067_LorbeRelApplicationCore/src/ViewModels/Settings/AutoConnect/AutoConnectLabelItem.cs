/*
 * Separator entry placed between sections of a group's item list.
 */
namespace LorbeRel.Application.Core.ViewModels.Settings.AutoConnect
{
    public class AutoConnectLabelItem : AutoConnectGroupItem
    {
        public AutoConnectLabelItem()
            : base("label", "non", "label")
        {
        }
    }
}
