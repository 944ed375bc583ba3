/*
 * Declares lookups for the installed WinDivert service descriptor and its install directory, plus
 * detection of a WinDivert type.
 */
using LorbeRel.WinDivert.Utils.Model;

namespace LorbeRel.Core.Interfaces.WinDivert
{
    public interface ILorbeRelWinDivertLocator
    {
        ServiceDescriptor GetInstalledWinDivert();
        string GetInstallDirectory();
        Models.WinDivert.WinDivertType Detect();
    }
}
