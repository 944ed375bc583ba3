/*
 * Lists service kinds, and only Vpn, Proxy, ThreatProtection and Meshnet carry EnumMember wire
 * strings.
 */
using System.Runtime.Serialization;

namespace LorbeRel.Core.Models.Users.Contracts
{
    public enum ServiceType
    {
        Unknown,
        [EnumMember(Value = "vpn")]
        Vpn,
        [EnumMember(Value = "proxy")]
        Proxy,
        [EnumMember(Value = "threat_protection")]
        ThreatProtection,
        [EnumMember(Value = "meshnet")]
        Meshnet,

        // Members the application's callers use
        CyberSec,
        DedicatedIP,
        LorbeRel,
        Lorberel = LorbeRel,
        MultiDevice = 8,
        StaticIp,

        // Members the application's callers use
        ObfuscatedServers
    }
}
