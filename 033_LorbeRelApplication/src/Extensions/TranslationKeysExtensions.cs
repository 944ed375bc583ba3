/*
 * Finds the enum member's translation attribute and parses the key name at the given index into
 * TranslationKeys. A member without the attribute yields TranslationKeys.Unknown, while a name
 * that TranslationKeys lacks makes Enum.Parse throw.
 */
using System;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Resources;

namespace LorbeRel.Application.Extensions;

public static class TranslationKeysExtensions
{
    public static TranslationKeys GetTranslationKey(this Enum enumValue, int index = 0)
    {
        var attribute = enumValue.ToTranslationAttribute();

        if (attribute == null)
        {
            return TranslationKeys.Unknown;
        }

        return (TranslationKeys)Enum.Parse(typeof(TranslationKeys), attribute.TranslationKeys[index]);
    }
}
