/*
 * Names the kind of server choice a connection attempt error is tied to, with None for no origin.
 */
namespace LorbeRel.Core.Enums;

public enum ConnectionAttemptErrorOrigin
{
    None,
    RecommendedServer,
    SpecificServer,
}
