namespace BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Models;

/// <summary>
/// A device's meshnet key pair.
/// </summary>
public sealed class MeshnetKeyPair
{
    public string PublicKey { get; init; } = string.Empty;

    public string PrivateKey { get; init; } = string.Empty;
}
