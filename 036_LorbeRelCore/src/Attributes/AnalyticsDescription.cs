/*
 * Attribute giving a member an analytics label, kept as its DescriptionAttribute text.
 */
using System.ComponentModel;

namespace LorbeRel.Core.Attributes;

public class AnalyticsDescription : DescriptionAttribute
{
    public AnalyticsDescription(string descriptions)
        : base(descriptions)
    {
    }
}
