/*
 * Converts a name into a pack URI for a PNG in the application's Flags image folder, e.g. "de"
 * becomes .../Flags/de.png; null stays null.
 */
using System;
using System.Globalization;
using LorbeRel.Application.Common;

namespace LorbeRel.Views.Tray.Controls
{
    public class CountryNameToImagePathConverter : ValueConverter<string, string>
    {
        protected override string CoreConvert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            return $@"pack://application:,,,/Resources/Assets/Images/Flags/{value}.png";
        }
    }
}
