/*
 * Server group record with a title, a numeric Id and a type.
 */
namespace LorbeRel.Core.Models.Servers.Contracts;

public class ServerGroup
{
    public string Title { get; set; }

    public int Id { get; set; }

    public ServerGroupType Type { get; set; }

    /// <summary>
    /// Named constants for group Id values, nested so code can write ServerGroup.Ids.P2P instead of
    /// a bare number.
    /// </summary>
    public class Ids
    {
        public const int DoubleVpn = 1;
        public const int OnionOverVpn = 3;
        public const int UltraFastTv = 5;
        public const int AntiDDos = 7;
        public const int DedicatedIp = 9;
        public const int StandardVpn = 11;
        public const int NetflixUsa = 13;
        public const int P2P = 15;
        public const int Obfuscated = 17;
    }
}
