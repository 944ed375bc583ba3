using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Errors;
using LorbeRel.Resources;

namespace LorbeRel.Core.Extensions;

public static class TranslationKeysExtensions
{
    /// <summary>
    /// Looks up the translated text by the enum member's name, so renaming a member changes which
    /// resource is read.
    /// </summary>
    public static string GetValue(this TranslationKeys key)
    {
        return key.ToString().GetValue();
    }

    public static string GetValue(this TranslationKeys key, object stringFormatArg)
    {
        // string.Format throws FormatException when the text has a placeholder index beyond the
        // arguments given.
        return string.Format(GetValue(key), stringFormatArg);
    }

    public static string GetValue(this TranslationKeys key, object arg0, object arg1)
    {
        return string.Format(GetValue(key), arg0, arg1);
    }

    public static string GetValue(this TranslationKeys key, object[] args)
    {
        return string.Format(GetValue(key), args);
    }

    /// <summary>
    /// Falls back to GeneralErrorOccurred when the enum value carries no translation attribute.
    /// </summary>
    public static TranslationKeys GetTranslationKey(this Enum enumValue, int index = 0)
    {
        var translationAttribute = enumValue!.ToTranslationAttribute();
        if (translationAttribute == null)
        {
            return TranslationKeys.GeneralErrorOccurred;
        }

        // index picks one of the attribute's keys; an index past them throws, and a key with no
        // TranslationKeys member makes Enum.Parse throw.
        return (TranslationKeys)Enum.Parse(typeof(TranslationKeys), translationAttribute.TranslationKeys[index]);
    }

    /// <summary>
    /// The translation of the key at the given index on the member's translation attribute; a member
    /// without the attribute gives its own name.
    /// </summary>
    public static string GetTranslation(this Enum enumValue, int index = 0)
    {
        var translationAttribute = enumValue.ToTranslationAttribute();
        return translationAttribute == null
            ? enumValue.ToString()
            : translationAttribute.TranslationKeys[index].GetValue();
    }

    /// <summary>
    /// The index is given as a member of an enum that names the attribute's key positions.
    /// </summary>
    public static string GetTranslation(this Enum enumValue, Enum index)
    {
        return GetTranslation(enumValue, Convert.ToInt32(index));
    }
}
