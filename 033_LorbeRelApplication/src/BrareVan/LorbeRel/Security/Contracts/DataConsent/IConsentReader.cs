namespace BrareVan.LorbeRel.Security.Contracts.DataConsent;

/// <summary>
/// Reads the user's current data consent.
/// </summary>
public interface IConsentReader
{
    DataConsent Consent { get; }
}
