/*
 * Consent defaults to a DataConsent built with false when none is set.
 */
namespace BrareVan.LorbeRel.Security.Contracts.DataConsent;

public sealed class DataConsentResponse
{
    public DataConsent Consent { get; init; } = new(false);
}
