using JetBrains.Annotations;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Infrastructure.Servers;

/// <summary>
/// The local servers JSON file struct.
/// </summary>
public record struct LocalServersSnapshot([UsedImplicitly]ServerDescription[]? Servers);
