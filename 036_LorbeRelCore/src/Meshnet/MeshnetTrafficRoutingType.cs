/*
 * Uses the same numbering as local-network directions: explicit 0 to 3, then BothWaysRoute 4
 * through To 7.
 */
namespace LorbeRel.Core.Meshnet
{
    public enum MeshnetTrafficRoutingType
    {
        InOutDisabled = 0,
        Incoming = 1,
        Outgoing = 2,
        InOutEnabled = 3,

        // Members the application's callers use
        BothWaysRoute,
        From,
        Off,
        To
    }
}
