/*
 * Base for a top-level auto-connect choice, holding a display name, icon id and group id. Its
 * Selected flag raises change notification through Caliburn.Micro, and subclasses supply their
 * entries through GetItems.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Caliburn.Micro;

namespace LorbeRel.Application.Core.ViewModels.Settings.AutoConnect
{
    public abstract class AutoConnectGroup : PropertyChangedBase
    {
        protected AutoConnectGroup(string name, string iconId, string id)
        {
            Name = name;
            IconId = iconId;
            AutoConnectGroupId = id;
        }

        public string IconId { get; }

        public string Name { get; }

        public string AutoConnectGroupId { get; }

        private bool _selected;
        public bool Selected
        {
            get => _selected;
            set => Set(ref _selected, value);
        }

        public abstract Task<IEnumerable<AutoConnectGroupItem>> GetItems();

        /// <summary>
        /// Returns the display name as the text form.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }
    }
}
