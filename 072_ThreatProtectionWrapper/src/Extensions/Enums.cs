using System;
using System.ComponentModel;
using System.Reflection;

namespace ThreatProtection.Wrapper.Extensions
{
    public static class Enums
    {
        /// <summary>
        /// The value's [Description] text, else its name (or number when unnamed).
        /// </summary>
        public static string GetDescription(Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            return field?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? value.ToString();
        }
    }
}
