/*
 * Server group names; P2P is an alias of P2p, so both share one value.
 */
namespace moose.bridalia;

public enum BridaliaServerGroup
{
    Standard,
    StandardVpnServers,
    Double,
    DoubleVpn,
    Onion,
    DedicatedIp,
    DedicatedServer,
    P2p,
    P2P = P2p,
    Obfuscated,
    Europe,
    AsiaPacific,
    AfricaMiddleEastAndIndia
}
