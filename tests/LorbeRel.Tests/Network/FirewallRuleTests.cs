/*
 * Builds the meshnet block rule's address and port ranges from ranges with holes and checks their
 * comma-separated forms.
 */
using System.Net;
using Liberation.Network.Firewall;

namespace LorbeRel.Tests.Network;

public class FirewallRuleTests
{
    // The meshnet block rule covers 100.64.0.0/10 except its peers; the drop block keeps port 49111 open.
    [Fact]
    public void MeshnetBlockRuleLeavesHolesForPeersAndTheDropPort()
    {
        var peers = new[] { "100.64.0.0", "100.64.0.5", "100.64.0.5", "100.64.0.6" }.Select(IPAddress.Parse);
        var addresses = AddressHelpers.ConvertToCommaSeparatedRanges(AddressHelpers.CreateIPv4AddressRangeWithHoles(
            IPAddress.Parse(MeshnetDefines.MESHNET_IPV4_SUBNET_START), peers, IPAddress.Parse(MeshnetDefines.MESHNET_IPV4_SUBNET_END)));
        Assert.Equal("100.64.0.1-100.64.0.4,100.64.0.7-100.127.255.255", addresses);

        // One hole in 0-65535 splits it into two ranges: one ending just below the excluded port
        // and one starting just above it.
        var ports = AddressHelpers.ConvertToCommaSeparatedRanges(AddressHelpers.CreatePortRangeWithHoles(0, new[] { MeshnetDefines.DALROFEN_TCP_PORT }, 65535));
        Assert.Equal("0-49110,49112-65535", ports);
    }
}
