/*
 * Lists the icons for threat protection onboarding screens, numbered 0 to 3.
 */
namespace LorbeRel.Core.Models.ThreatProtection
{
    public enum OnboardingScreenIcons
    {
        Malware,
        Trackers,
        Ads,
        Files
    }
}
