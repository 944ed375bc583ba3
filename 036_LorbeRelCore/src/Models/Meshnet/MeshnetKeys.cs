namespace LorbeRel.Core.Models.Meshnet;

/// <summary>
/// This machine's meshnet key pair and the user it was made for (-1 when unknown).
/// </summary>
public class MeshnetKeys
{
    public string PrivateKey { get; set; } = string.Empty;

    public string PublicKey { get; set; } = string.Empty;

    public int UserId { get; set; }
}
