namespace BrareVan.LorbeRel.Security.Contracts.DataConsent;

/// <summary>
/// The user changed their data consent.
/// </summary>
public sealed class ConsentChanged
{
    public ConsentChanged(DataConsent consent)
    {
        Consent = consent;
    }

    public DataConsent Consent { get; }
}
