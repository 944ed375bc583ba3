/*
 * General WinDivert exception that carries a message and, optionally, the inner exception that
 * caused it.
 */
using System;

namespace LorbeRel.WinDivert.Utils.Exceptions
{
	public class WinDivertException : Exception
	{
		public WinDivertException(string message) : base(message) { }

		public WinDivertException(string message, Exception innerException) : base(message, innerException) { }
	}
}
