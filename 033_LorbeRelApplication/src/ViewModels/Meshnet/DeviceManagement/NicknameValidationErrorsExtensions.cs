/*
 * Turns a nickname validation error into its localized message by looking up a translation key for
 * each error kind. None, and any value not listed, produce an empty string instead.
 */
using LorbeRel.Resources;
using LorbeRel.Application.Localization.Extensions;

namespace LorbeRel.Application.ViewModels.Meshnet.DeviceManagement;

public static class NicknameValidationErrorsExtensions
{
    public static string GetTranslatedMessage(this NicknameValidationError err)
    {
        // The text is resolved on every call, so it follows whatever language is active when the
        // message is requested.
        var message = err switch
        {
            NicknameValidationError.DoubleHyphens => TranslationKeys.meshnet_edit_nickname_error_double_hyphens.GetEnumValue(),
            NicknameValidationError.StartsOrEndsWithHyphen => TranslationKeys.meshnet_edit_nickname_error_hyphen_at.GetEnumValue(),
            NicknameValidationError.ContainsIllegalCharacters => TranslationKeys.meshnet_edit_nickname_error_chars.GetEnumValue(),
            NicknameValidationError.TooLong => TranslationKeys.meshnet_edit_nickname_error_chars_max.GetEnumValue(),
            NicknameValidationError.AlreadyExists => TranslationKeys.meshnet_edit_nickname_error_taken.GetEnumValue(),
            NicknameValidationError.CollidesWithDnsRecord => TranslationKeys.meshnet_edit_nickname_error_mapped.GetEnumValue(),
            _ => string.Empty
        };

        return message;
    }
}
