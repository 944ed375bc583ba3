/*
 * Package architecture names with fixed numeric values; numbers between the listed ones have no
 * name.
 */
namespace LorbeRel.Infrastructure.Windows.Processes
{
    public enum AppxPackageArchitecture
    {
        // https://docs.microsoft.com/en-us/uwp/api/windows.system.processorarchitecture
        x86 = 0,
        Arm = 5,
        x64 = 9,
        Neutral = 11,
        Arm64 = 12,
    }
}
