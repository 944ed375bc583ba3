/*
 * Lists meshnet device kinds, implicitly numbered 0 to 8.
 */
namespace LorbeRel.Core.Meshnet
{
    public enum MeshnetDeviceType
    {
        Unknown,
        Windows,
        MacOs,
        Linux,
        Android,
        Ios,

        // Members the application's callers use
        AppleMobile,
        PcMac,
        PcWindows,
        /// <summary>
        /// MacOS aliases MacOs (2), so either name may appear when 2 becomes text.
        /// </summary>
        MacOS = MacOs
    }
}
