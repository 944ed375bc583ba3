/*
 * Turns a byte count bound from a view into short text: a number with two decimals followed by a
 * unit suffix. Convert accepts only boxed long values and hands them to FormatFileSize.
 * FormatFileSize asks Unmagnify for a scaled value and an order, then picks the suffix at that
 * order from the table for the selected SizeType.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using LorbeRel.Application.ViewModels.FileSharing.Models;

namespace LorbeRel.Application.UIServices.DalroFen;

public class ByteCountToFileSizeConverter : IValueConverter
{
    public SizeType ByteConversionType { get; set; } = SizeType.Binary;
    
    /// <summary>
    /// Each table holds seven suffixes for orders 0 to 6. With a factor of 1000 or 1024, that range
    /// covers every order a long value can reach.
    /// </summary>
    private static readonly Dictionary<SizeType, string[]> _magnitudeSuffixes =
        new()
        {
            {
                SizeType.Binary, [
                    "B", "KB", "MB", "GB", "TB", "PB", "EB"
                ]
            },
            {
                SizeType.Decimal, [
                    "B", "kB", "MB", "GB", "TB", "PB", "EB"
                ]
            }
        };

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is long byteCount)
        {
            return FormatFileSize(byteCount, ByteConversionType);
        }

        // Any other type, including int, yields UnsetValue, so the binding uses its fallback
        // instead of producing text.
        return DependencyProperty.UnsetValue;
    }

    /// <summary>
    /// Converting back throws, so the converter only suits bindings that flow from source to
    /// target.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }

    public static string FormatFileSize(long byteCount, SizeType sizeType)
    {
        var (size, order) = Unmagnify(byteCount, (int)sizeType);
        return $"{size:F2}{_magnitudeSuffixes[sizeType][order]}";
    }

    /// <summary>
    ///     Groups large sizes into table of magnitudes (bytes - order 0, kiB - order 1, MiB - order 2).
    /// </summary>
    /// <param name="byteCount">Size to be put into magnitude table</param>
    /// <param name="factor">Factor in table (1024 for binary or 1000 for decimal)</param>
    private static (double size, int order) Unmagnify(long byteCount, int factor)
    {
        // Zero is returned directly because the logarithm of zero is negative infinity and gives
        // no usable order.
        if (byteCount == 0)
        {
            return (0d, 0);
        }

        var absValue = Math.Abs(byteCount);
        // The floor of the logarithm picks the order. With a factor of 1024, 1536 bytes gives a
        // log of about 1.06, so order 1, and 1536 / 1024 = 1.5, which is formatted as 1.50 with
        // the order-1 suffix.
        var magnitude = (int)Math.Floor(Math.Log(absValue, factor));
        var absFormatted = Math.Round(absValue / Math.Pow(factor, magnitude), 2);
        // The sign is applied after the absolute value is scaled, so -2048 with a factor of 1024
        // becomes -2 at order 1.
        return (Math.Sign(byteCount) * absFormatted, magnitude);
    }
}
