using System.Collections.Generic;
using System.Linq;

namespace LorbeRel.Application.ViewModels.Servers;

/// <summary>
/// Represents the view model for a region row in the servers popup.
/// </summary>
public abstract class ServersPopupRegionRowViewModel : ICountableItem
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ServersPopupRegionRowViewModel"/> class.
    /// </summary>
    protected ServersPopupRegionRowViewModel(string name, string id)
        : this(Enumerable.Empty<ServersPopupRowViewModel>(), name, id)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ServersPopupRegionRowViewModel"/> class.
    /// with specified parameters.
    /// </summary>
    /// <param name="servers">The collection of servers.</param>
    /// <param name="name">The name of the region.</param>
    /// <param name="id">The Id of the region.</param>
    protected ServersPopupRegionRowViewModel(IEnumerable<ServersPopupRowViewModel> servers, string name, string id)
    {
        // Servers is stored as given, without copying, so a lazily evaluated sequence is
        // enumerated again each time the popup reads it.
        Name = name;
        // Id is a fixed kind tag such as "city", "fastest" or "Separator" passed by each subclass,
        // not a unique key per row.
        Id = id;
        Servers = servers;
    }

    /// <summary>
    /// Gets the name of the region.
    /// </summary>
    public string Name { get; }

    /// <summary>
    /// Gets the Id of the region.
    /// </summary>
    public string Id { get; }

    /// <summary>
    /// Gets the collection of servers.
    /// </summary>
    public IEnumerable<ServersPopupRowViewModel> Servers { get; }

    /// <summary>
    /// Gets a value indicating whether the region is countable in the servers popup.
    /// </summary>
    public virtual bool IsCountable { get; } = true;
}
