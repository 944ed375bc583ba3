/*
 * Entry for one city, using its name as both label and id.
 */
namespace LorbeRel.Application.Core.ViewModels.Settings.AutoConnect
{
    public class AutoConnectCity : AutoConnectGroupItem
    {
        public AutoConnectCity(string name)
            : base(name, "city", name)
        {
        }
    }
}
