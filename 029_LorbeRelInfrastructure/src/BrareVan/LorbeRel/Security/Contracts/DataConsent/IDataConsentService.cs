namespace BrareVan.LorbeRel.Security.Contracts.DataConsent;

/// <summary>
/// The user's current data consent.
/// </summary>
public interface IDataConsentService
{
    DataConsent Consent { get; }
}
