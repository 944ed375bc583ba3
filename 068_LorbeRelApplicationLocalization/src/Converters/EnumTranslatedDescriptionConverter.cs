using System.Globalization;
using System.Windows.Data;
using LorbeRel.Application.Localization.Extensions;

namespace LorbeRel.Application.Localization.Converters;

/// <summary>
/// The enum translated description converter.
/// </summary>
public class EnumTranslatedDescriptionConverter : IValueConverter
{
    /// <summary>
    /// The convert.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="targetType">The target type.</param>
    /// <param name="parameter">The parameter.</param>
    /// <param name="culture">The culture.</param>
    /// <returns>converted object.</returns>
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // Value must be a non-null enum; anything else throws.
        return ((Enum)value!).Translate();
    }

    /// <summary>
    /// The convert back.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="targetType">The target type.</param>
    /// <param name="parameter">The parameter.</param>
    /// <param name="culture">The culture.</param>
    /// <returns>converted object.</returns>
    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // The reverse direction yields an empty string, never an enum value.
        return string.Empty;
    }
}
