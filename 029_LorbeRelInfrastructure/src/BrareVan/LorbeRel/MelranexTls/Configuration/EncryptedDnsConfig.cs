namespace BrareVan.LorbeRel.MelranexTls.Configuration;

/// <summary>
/// Options of the encrypted DNS resolver.
/// </summary>
public class EncryptedDnsConfig
{
    public bool Enabled { get; set; }

    /// <summary>
    /// Use Encrypted Client Hello where the server offers it.
    /// </summary>
    public bool UseEch { get; set; }
}
