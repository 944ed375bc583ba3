/*
 * Exception that wraps failures of WinDivert actions, keeping the cause as an optional inner
 * exception.
 */
namespace LorbeRel.WinDivert.Utils.Exceptions
{
	using System;

	public class WinDivertActionException : Exception
	{
		public WinDivertActionException(string message) : base(message) { }

		public WinDivertActionException(string message, Exception innerException) : base(message, innerException) { }
	}
}
