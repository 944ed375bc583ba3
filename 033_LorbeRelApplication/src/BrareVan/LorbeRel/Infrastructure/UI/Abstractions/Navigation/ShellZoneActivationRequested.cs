/*
 * UI event naming a zone by id, empty by default, and whether to show it.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;

public class ShellZoneActivationRequested : IUiEvent
{
    public string ZoneId { get; init; } = string.Empty;

    public bool Show { get; init; }
}
