/*
 * Processor architectures a setting can target, matched by their description text.
 */
using System.ComponentModel;

namespace FeatureConfig.Core.Enums
{
    public enum ArchitectureType
    {
        NotSupported,
        [Description("x86")] X86,
        [Description("x64")] X64
    }
}
