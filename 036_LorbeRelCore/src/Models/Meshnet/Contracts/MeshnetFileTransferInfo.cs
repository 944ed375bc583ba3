namespace LorbeRel.Core.Models.Meshnet.Contracts;

/// <summary>
/// A file transfer the API is told about so the receiving user is notified.
/// </summary>
public class MeshnetFileTransferInfo
{
}
