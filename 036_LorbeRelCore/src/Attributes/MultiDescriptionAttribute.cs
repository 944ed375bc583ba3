using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace LorbeRel.Core.Attributes;

/// <summary>
/// A description with alternatives: Description is the first one, Descriptions holds them all
/// (an enum value can then be matched by any of them).
/// </summary>
[AttributeUsage(AttributeTargets.All)]
public class MultiDescriptionAttribute : DescriptionAttribute
{
    public MultiDescriptionAttribute(params string[] descriptions)
        : base(descriptions.Length > 0 ? descriptions[0] : string.Empty)
    {
        Descriptions = descriptions;
    }

    public IReadOnlyList<string> Descriptions { get; }
}
