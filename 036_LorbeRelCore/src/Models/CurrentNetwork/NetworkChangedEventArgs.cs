/*
 * Immutable argument object that pairs a NetworkType with a NetworkState, both fixed at
 * construction.
 */
namespace LorbeRel.Core.Models.CurrentNetwork;

public class NetworkChangedEventArgs
{
    public NetworkChangedEventArgs(NetworkType networkType, NetworkState networkState)
    {
        NetworkType = networkType;
        NetworkState = networkState;
    }

    public NetworkType NetworkType { get; }
    public NetworkState NetworkState { get; }
}
