/*
 * Contract with two asynchronous operations, one for the privacy policy and one for the terms of
 * service.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.OnboardingV2;

public interface IOpenThreatProtectionUrl
{
    Task OpenThreatProtectionPrivacyPolicy();

    Task OpenThreatProtectionTermsOfService();
}
