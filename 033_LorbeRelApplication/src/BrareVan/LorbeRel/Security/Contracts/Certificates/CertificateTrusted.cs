namespace BrareVan.LorbeRel.Security.Contracts.Certificates;

/// <summary>
/// The user chose to trust a certificate; carries the certificate's raw bytes.
/// </summary>
public sealed class CertificateTrusted
{
    public CertificateTrusted(byte[] rawData)
    {
        RawData = rawData;
    }

    public byte[] RawData { get; }
}
