/*
 * Immutable message naming a service and whether its start is enabled.
 */
namespace LorbeRel.Service.Contracts.Lifetime;

public sealed record ChangeServiceStart(string Name, bool Enabled);
