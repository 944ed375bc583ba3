/*
 * Lists Windows versions and gives each supported one a short text label through
 * DescriptionAttribute.
 */
using System.ComponentModel;

namespace FeatureConfig.Core.Enums
{
    public enum WindowsVersion
    {
        /// <summary>
        /// As the first member, NotSupported is the zero and default value, and it has no label.
        /// </summary>
        NotSupported,

        [Description("win7")]
        Windows7, 

        [Description("win8.1")]
        Windows81,

        [Description("win10")]
        Windows10,

        [Description("win11")]
        Windows11
    }
}
