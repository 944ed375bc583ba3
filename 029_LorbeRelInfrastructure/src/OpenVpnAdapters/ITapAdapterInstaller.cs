/*
 * Declares a method that installs a TAP adapter and returns no value.
 */
namespace LorbeRel.Infrastructure.OpenVpnAdapters
{
    public interface ITapAdapterInstaller
    {
        void InstallTapAdapter();
    }
}
