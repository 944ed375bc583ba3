namespace BrareVan.LorbeRel.Security.Contracts.DataConsent;

/// <summary>
/// Asks the service for the user's data consent; answered with <see cref="DataConsentResponse"/>.
/// </summary>
public sealed class GetDataConsent
{
}
