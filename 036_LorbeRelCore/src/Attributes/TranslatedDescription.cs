using System.ComponentModel;

namespace LorbeRel.Core.Attributes;

/// <summary>
/// Translation key of an enum value, read through DescriptionAttribute's Description property.
/// </summary>
public class TranslatedDescription : DescriptionAttribute
{
    public TranslatedDescription(string translationKey)
        : base(translationKey)
    {
    }
}
