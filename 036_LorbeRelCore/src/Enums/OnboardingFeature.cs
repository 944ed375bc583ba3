/*
 * String-backed onboarding feature identifiers with four predefined lowercase values and implicit
 * conversions both ways.
 */
namespace LorbeRel.Core.Enums;

public sealed record OnboardingFeature
{
    public static readonly OnboardingFeature Vpn = new OnboardingFeature("vpn");
    public static readonly OnboardingFeature ThreatProtection = new OnboardingFeature("threatprotection");
    public static readonly OnboardingFeature Meshnet = new OnboardingFeature("meshnet");
    public static readonly OnboardingFeature DarkWebMonitor = new OnboardingFeature("darkwebmonitor");

    private readonly string _value;

    private OnboardingFeature(string value)
    {
        this._value = value;
    }

    public static implicit operator string(OnboardingFeature feature) => feature._value;
    /// <summary>
    /// Any string converts, not just the four predefined ones; record equality compares _value, so
    /// (OnboardingFeature)"vpn" equals Vpn.
    /// </summary>
    public static implicit operator OnboardingFeature(string feature) => new OnboardingFeature(feature);
}
