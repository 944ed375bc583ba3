/*
 * Mutable bag of string settings plus an integer PersistentKeepAlive; nothing is validated, so
 * unset strings stay null and the integer stays zero.
 */
namespace LorbeRel.Core.Models.Servers;

public class ServerConfiguration
{
    public string PrivateKey { get; set; }
    public string Address { get; set; }
    public string Dns { get; set; }
    public string PublicKey { get; set; }
    public string AllowedIps { get; set; }
    public string Endpoint { get; set; }
    public int PersistentKeepAlive { get; set; }
}
