/*
 * Reads and rewrites the file that the WinDivert driver service loads, and reports that service's
 * current state.
 */
using LorbeRel.WinDivert.Utils.Model;

namespace LorbeRel.WinDivert.Utils.Interfaces
{
	public interface IWinDivertLocator
	{
		string ServiceName { get; }
		string StoreNewLocation(string directoryOfWindivertSys);
		void RestoreLocation(string previousLocation);

		ServiceDescriptor GetAsService();
		string GetCurrentInstallDirectory();
	}
}
