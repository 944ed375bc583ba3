using System;
using System.ComponentModel;
using System.Linq;

namespace Melranex.Communication.Ipc.Utils
{
    internal static class EnumExtensions
    {
        /// <summary>
        /// The value's Description attribute, else its name.
        /// </summary>
        public static string GetDescription(this Enum value) =>
            value.GetType().GetMember(value.ToString()).FirstOrDefault()?
                .GetCustomAttributes(typeof(DescriptionAttribute), false).OfType<DescriptionAttribute>().FirstOrDefault()?.Description
            ?? value.ToString();
    }
}
