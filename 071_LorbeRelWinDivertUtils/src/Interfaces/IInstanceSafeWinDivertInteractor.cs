/*
 * Contract for lock-guarded WinDivert actions and for removing the WinDivert driver.
 */
using System;

namespace LorbeRel.WinDivert.Utils.Interfaces
{
	public interface IInstanceSafeWinDivertInteractor
	{
		void ExecuteAction(Action act, string driverLocation);
		void RemoveWinDivert();
	}
}
