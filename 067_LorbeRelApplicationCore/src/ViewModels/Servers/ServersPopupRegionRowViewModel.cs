/*
 * Base for the region rows in the servers popup. Each row has a name, an id and an optional list
 * of server rows, and it counts as an item unless a subclass overrides IsCountable.
 */
using System.Collections.Generic;

namespace LorbeRel.Application.Core.ViewModels.Servers
{
    public abstract class ServersPopupRegionRowViewModel : ICountableItem
    {
        protected ServersPopupRegionRowViewModel(string name, string id) : this(null, name, id)
        {
        }

        protected ServersPopupRegionRowViewModel(IEnumerable<ServersPopupRowViewModel> servers, string name, string id)
        {
            Name = name;
            Id = id;
            Servers = servers;
        }

        public string Name { get; }

        public string Id { get; }

        public IEnumerable<ServersPopupRowViewModel> Servers { get; }
        public virtual bool IsCountable { get => true;}
    }
}
