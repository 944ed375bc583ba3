using System;
using LorbeRel.Core.Interfaces.Analytics.AbGroupTesting;

namespace BrareVan.LorbeRel.AbTesting.Models;

/// <summary>
/// A/B tests switched on by remote feature config, with the group this installation is in for each.
/// A group name that is missing or unknown means the installation is in no group.
/// </summary>
public class AbTestsFeatureConfig
{
    public bool IsLoginButtonDebounceTestEnabled { get; set; }

    public string LoginButtonDebounceTestGroup { get; set; } = string.Empty;

    public bool IsRouteReapplyTestEnabled { get; set; }

    public string RouteReapplyTestGroup { get; set; } = string.Empty;

    public bool IsServerRotationTestEnabled { get; set; }

    public string ServerRotationTestGroup { get; set; } = string.Empty;

    public bool IsEducationalMessageTestEnabled { get; set; }

    public string EducationalMessageTestGroup { get; set; } = string.Empty;

    public AbGroup GetLoginButtonDebounceTestGroup() => ToGroup(LoginButtonDebounceTestGroup);

    public AbGroup GetRouteReapplyTestGroup() => ToGroup(RouteReapplyTestGroup);

    public AbGroup GetServerRotationTestGroup() => ToGroup(ServerRotationTestGroup);

    public AbGroup GetEducationalMessageTestGroup() => ToGroup(EducationalMessageTestGroup);

    private static AbGroup ToGroup(string value) =>
        Enum.TryParse(value, true, out AbGroup group) && Enum.IsDefined(group) ? group : AbGroup.Undefined;
}
