/*
 * Base for an entry within a group's list, holding a name, icon id and item id that are set once
 * by the subclass constructor.
 */
using Caliburn.Micro;

namespace LorbeRel.Application.Core.ViewModels.Settings.AutoConnect
{
    public abstract class AutoConnectGroupItem : PropertyChangedBase
    {
        protected AutoConnectGroupItem(string name, string iconId, string id)
        {
            Name = name;
            IconId = iconId;
            AutoConnectGroupItemId = id;
        }

        public string Name { get; }
        public string IconId {get;}
        public string AutoConnectGroupItemId { get; }
    }
}
