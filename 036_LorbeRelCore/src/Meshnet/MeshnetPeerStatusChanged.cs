using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Core.Meshnet;

public class MeshnetPeerStatusChanged
{
    /// <summary>
    /// State of the connection
    /// </summary>
    public VpnState State { get; set; }

    /// <summary>
    /// Machine hostname
    /// </summary>
    public string Hostname { get; set; }

    /// <summary>
    /// Leaves State at its default and Hostname null; callers set both afterwards.
    /// </summary>
    public MeshnetPeerStatusChanged()
    {
    }

    public MeshnetPeerStatusChanged(VpnState state, string hostname)
    {
        State = state;
        Hostname = hostname;
    }
}
