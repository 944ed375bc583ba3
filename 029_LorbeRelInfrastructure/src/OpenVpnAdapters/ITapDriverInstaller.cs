/*
 * Declares a TAP driver installation that reports its outcome as a bool.
 */
namespace LorbeRel.Infrastructure.OpenVpnAdapters
{
    public interface ITapDriverInstaller
    {
        bool InstallDriver();
    }
}
