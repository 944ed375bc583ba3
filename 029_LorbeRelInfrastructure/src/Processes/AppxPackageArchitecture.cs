/*
 * Names Appx package architectures, each pinned to an explicit, non-contiguous numeric value.
 */
namespace LorbeRel.Infrastructure.Processes
{
    public enum AppxPackageArchitecture
    {
        x86 = 0,
        Arm = 5,
        x64 = 9,
        Neutral = 11,
        Arm64 = 12
    }
}
