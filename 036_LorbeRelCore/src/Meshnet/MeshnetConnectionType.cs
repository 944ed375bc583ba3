/*
 * Lists meshnet connection states; values 0 to 5 are explicit, and later members continue
 * implicitly from 6 to 9.
 */
namespace LorbeRel.Core.Meshnet
{
    public enum MeshnetConnectionType
    {
        Offline = 0,
        InOutEnabled = 1,
        Incoming = 2,
        Outgoing = 3,
        InOutDisabled = 4,
		Waiting = 5,

        // Members the application's callers use
        Bidirectional,
        Inbound,
        None,
        Outbound
    }
}
