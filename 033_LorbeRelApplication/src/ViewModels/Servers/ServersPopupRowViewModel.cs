using Caliburn.Micro;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Application.ViewModels.Servers;

/// <summary>
/// Represents the view model for a row in the servers popup.
/// </summary>
public abstract class ServersPopupRowViewModel : PropertyChangedBase, ICountableItem
{
    /// <summary>
    /// Protected field so that Set can take it by ref; subclasses writing it directly bypass change
    /// notification.
    /// </summary>
    protected VpnState State = VpnState.Disconnected;
    private VpnServerQuery _query = new();
    private ServerDescription _serverDescription;

    /// <summary>
    /// Initializes a new instance of the <see cref="ServersPopupRowViewModel"/> class.
    /// </summary>
    protected ServersPopupRowViewModel(string name, string id, bool isOverloaded)
        : this(name, id, isOverloaded, null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ServersPopupRowViewModel"/> class.
    /// with specified parameters.
    /// </summary>
    /// <param name="name">The name of the server.</param>
    /// <param name="id">The Id of the server.</param>
    /// <param name="isOverloaded">A flag indicating if the server is overloaded.</param>
    /// <param name="serverDescription">Server technologies description.</param>
    protected ServersPopupRowViewModel(string name, string id, bool isOverloaded, ServerDescription serverDescription)
    {
        Name = name;
        Id = id;
        IsOverloaded = isOverloaded;
        ServerDescription = serverDescription;
        // The field already starts Disconnected, so this assignment hits the equality check and
        // raises no notification.
        VpnState = VpnState.Disconnected;
    }

    /// <summary>
    /// Gets a state of the VPN.
    /// </summary>
    public VpnState VpnState
    {
        get => State;
        set
        {
            if (State == value)
            {
                return;
            }

            // Set already raises PropertyChanged for VpnState, so the extra notify below raises it
            // a second time for each change.
            Set(ref State, value);
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Gets the name of the server row.
    /// </summary>
    public string Name { get; }

    /// <summary>
    /// Gets the Id of the server row.
    /// </summary>
    public string Id { get; }

    /// <summary>
    /// Gets a value indicating whether the server is overloaded.
    /// </summary>
    public bool IsOverloaded { get; }

    /// <summary>
    /// Gets a query for a server.
    /// </summary>
    public VpnServerQuery Query
    {
        get => _query;
        set
        {
            // Equals uses VpnServerQuery's own equality, so an equal but distinct query leaves the
            // stored instance in place and raises nothing.
            if (Equals(_query, value))
            {
                return;
            }

            _query = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Gets or sets the server description.
    /// </summary>
    public ServerDescription ServerDescription
    {
        get => _serverDescription;
        set
        {
            // Same rule for descriptions: an equal value keeps the old instance and sends no
            // notification.
            if (Equals(_serverDescription, value))
            {
                return;
            }

            _serverDescription = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Gets a value indicating whether the item is countable in the servers popup.
    /// </summary>
    public virtual bool IsCountable { get; } = true;
}
