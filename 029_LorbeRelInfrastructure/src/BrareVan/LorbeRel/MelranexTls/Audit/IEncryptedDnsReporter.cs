namespace BrareVan.LorbeRel.MelranexTls.Audit;

/// <summary>
/// Where the encrypted DNS resolver reports what happened to its lookups, one named outcome at a
/// time.
/// </summary>
public interface IEncryptedDnsReporter
{
    void Report(string outcome);
}
