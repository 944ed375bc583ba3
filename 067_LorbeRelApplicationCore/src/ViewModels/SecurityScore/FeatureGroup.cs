namespace LorbeRel.Application.Core.ViewModels.SecurityScore;

/// <summary>
/// Groups that security score features are shown under.
/// </summary>
public enum FeatureGroup
{
    /// <summary>
    /// Feature has not been assigned to a group
    /// </summary>
    NA,

    /// <summary>
    /// Network Security group of features.
    /// </summary>
    NetworkSecurity,

    /// <summary>
    /// Always-On Protection group of features.
    /// </summary>
    AlwaysOnProtection
}
