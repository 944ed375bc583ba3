/*
 * Base for the rows inside a region of the servers popup. Each row carries a name, an id, an
 * overload flag, an optional server description and a query that starts empty. It also carries a
 * VpnState that raises property-change notifications and starts as Unknown.
 */
using Caliburn.Micro;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Application.Core.ViewModels.Servers
{
    public abstract class ServersPopupRowViewModel : PropertyChangedBase, ICountableItem
    {
        /// <summary>
        /// Protected field behind VpnState; a subclass that writes it directly skips the change
        /// notification.
        /// </summary>
        protected VpnState State;

        protected ServersPopupRowViewModel(string name, string id, bool isOverloaded) : this(name, id, isOverloaded, null)
        {
        }

        public VpnServerQuery Query { get; set; } = new VpnServerQuery();

        protected ServersPopupRowViewModel(string name, string id, bool isOverloaded, ServerDescription serverDescription)
        {
            Name = name;
            Id = id;
            IsOverloaded = isOverloaded;
            ServerDescription = serverDescription;
            VpnState = VpnState.Unknown;
        }

        public VpnState VpnState
        {
            get => State;
            set => Set(ref State, value);
        }

        public string Name { get; }

        public string Id { get; }

        public bool IsOverloaded { get; }
        public virtual bool IsCountable { get => true;}
        public ServerDescription ServerDescription { get; set; }
    }
}
