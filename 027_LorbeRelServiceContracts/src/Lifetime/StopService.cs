/*
 * Immutable message carrying only the name of a service to stop.
 */
namespace LorbeRel.Service.Contracts.Lifetime;

public sealed record StopService(string Name);
