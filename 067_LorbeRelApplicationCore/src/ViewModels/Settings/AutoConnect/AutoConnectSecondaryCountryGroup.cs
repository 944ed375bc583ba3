/*
 * Country entry inside a category, with the country code as icon and the name as id.
 */
namespace LorbeRel.Application.Core.ViewModels.Settings.AutoConnect
{
    public class AutoConnectSecondaryCountryGroup : AutoConnectGroupItem
    {
        public AutoConnectSecondaryCountryGroup(string name, string iconId)
            : base(name, iconId, name)
        {
        }
    }
}
