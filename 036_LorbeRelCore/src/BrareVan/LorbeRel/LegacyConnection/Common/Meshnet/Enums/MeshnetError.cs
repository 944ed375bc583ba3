namespace BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Enums;

/// <summary>
/// A meshnet failure as the tunnel library reports it: the message, the library version, the full
/// error and the library's last error text.
/// </summary>
public sealed class MeshnetError
{
    public string ErrorMessage { get; init; } = string.Empty;

    public string TelioVersion { get; init; } = string.Empty;

    public string InnerError { get; init; } = string.Empty;

    public string LastTelioError { get; init; } = string.Empty;
}
