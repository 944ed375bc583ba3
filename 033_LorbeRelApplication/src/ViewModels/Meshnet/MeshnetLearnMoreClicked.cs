#nullable enable
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.ViewModels.Meshnet;

/// <summary>
/// User-journey marker with no payload; handlers react to its type.
/// </summary>
public sealed class MeshnetLearnMoreClicked : IUserJourneyEvent
{
    public string? Value { get; init; }
}
