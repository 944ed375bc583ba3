/*
 * Turns the calling thread's last Win32 error into an InvalidOperationException. It prefers a
 * caller-supplied message for known codes and otherwise uses the system's own message text.
 */
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System;
using System.Text;

namespace LorbeRel.Nat.Utilities
{
	internal static class WinDivertExceptionHandlerTable
	{
		[Flags]
		private enum FORMAT_MESSAGE : uint
		{
			ALLOCATE_BUFFER = 0x100,
			IGNORE_INSERTS = 0x200,
			FROM_SYSTEM = 0x1000,
			ARGUMENT_ARRAY = 0x2000,
			FROM_HMODULE = 0x800,
			FROM_STRING = 0x400,
		}

		[DllImport("kernel32.dll")]
		private static extern int GetLastError();

		[DllImport("kernel32.dll")]
		private static extern int FormatMessage(FORMAT_MESSAGE dwFlags, IntPtr lpSource, int dwMessageId, uint dwLanguageId, StringBuilder msgOut, int nSize, IntPtr Arguments);

		/// <summary>
		/// A zero error code returns without throwing. A null table skips straight to the
		/// system-message fallback.
		/// </summary>
		public static void ValidateLastCall(this Dictionary<int, string> exceptionTable)
		{
			var winLastAppError = GetLastError();
			if (exceptionTable != null && exceptionTable.TryGetValue(winLastAppError, out var message))
			{
				throw new InvalidOperationException(message);
			}

			// WINDIVERT will map system errors to known errors, we use this function to fallback to the system error directly.
			if (winLastAppError != 0)
			{
				throw new InvalidOperationException(GetLastErrorString());
			}
		}

		/// <summary>
		/// Returns an empty string when no error is set. Otherwise it returns the system message
		/// for the code, formatted without inserts into a 256-character buffer and trimmed.
		/// </summary>
		public static string GetLastErrorString()
		{
			var winLastAppError = GetLastError();
			if (winLastAppError == 0) return "";

			var msg = new StringBuilder(256);
			FormatMessage(FORMAT_MESSAGE.IGNORE_INSERTS | FORMAT_MESSAGE.FROM_SYSTEM, IntPtr.Zero, winLastAppError, 0, msg, msg.Capacity, IntPtr.Zero);
			return msg.ToString().Trim();
		}
	}
}
