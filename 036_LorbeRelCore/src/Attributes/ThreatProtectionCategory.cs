using System;
using System.ComponentModel;

namespace LorbeRel.Core.Attributes;

/// <summary>
/// The threat protection service's name(s) for a protection category (the web filter library's
/// category names, case-insensitive), read through GetEnumValueByDescription to turn the
/// service's category text into the app's member.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class ThreatProtectionCategory : MultiDescriptionAttribute
{
    public ThreatProtectionCategory(params string[] categoryNames)
        : base(categoryNames)
    {
    }
}
