/*
 * Contract for running an action while the WinDivert driver location points at a given directory.
 */
using System;

namespace LorbeRel.WinDivert.Utils
{
	public interface IInstanceSafeWinDivertExecutor
	{
		void Execute(Action act, string driverLocation);
	}
}
