/*
 * Meshnet user identity whose nickname is the only changeable field; the parameterless constructor
 * sets all three strings to empty rather than null.
 */
namespace LorbeRel.Core.Models.Meshnet;

public class MeshnetUser
{
    public string MagicDns { get; }
    public string IpAddress { get; }
    public string Nickname { get; set; }

    public MeshnetUser()
    {
        MagicDns = string.Empty;
        IpAddress = string.Empty;
        Nickname = string.Empty;
    }

    public MeshnetUser(string magicDns, string ipAddress, string nickname)
    {
        MagicDns = magicDns;
        IpAddress = ipAddress;
        Nickname = nickname;
    }

    /// <summary>
    /// Returns Nickname when it is non-empty, otherwise MagicDns, which is empty for a
    /// default-constructed user.
    /// </summary>
    public string GetMeshUserDisplayName()
    {
        if (!string.IsNullOrEmpty(Nickname))
        {
            return Nickname;
        }
        return MagicDns;
    }
}
