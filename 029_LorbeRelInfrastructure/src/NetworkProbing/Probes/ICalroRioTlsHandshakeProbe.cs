namespace LorbeRel.Infrastructure.NetworkProbing.Probes;

/// <summary>
/// Tries the TLS handshake the obfuscating transport uses.
/// </summary>
public interface ICalroRioTlsHandshakeProbe : IProbe
{
}
