/*
 * Entry with no icon; its id stays null when the argument is omitted.
 */
namespace LorbeRel.Application.Core.ViewModels.Settings.AutoConnect
{
    public class AutoConnectQuickConnectItem : AutoConnectGroupItem
    {
        public AutoConnectQuickConnectItem(string name, string id = null)
            : base(name, "non", id)
        {
        }
    }
}
