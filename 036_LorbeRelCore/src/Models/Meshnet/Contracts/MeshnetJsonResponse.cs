namespace LorbeRel.Core.Models.Meshnet.Contracts;

/// <summary>
/// The raw meshnet map answer, kept encrypted with the session key until the service decrypts it.
/// </summary>
public class MeshnetJsonResponse
{
    public string Data { get; set; } = string.Empty;
}
