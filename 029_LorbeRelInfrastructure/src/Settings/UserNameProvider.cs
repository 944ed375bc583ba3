/*
 * Builds a hex string from a hash of a user name, using a seeded hash that gives the same value on
 * every run, unlike string.GetHashCode.
 */
using System;

namespace LorbeRel.Infrastructure.Settings
{
	public static class UserNameProvider
	{
		public static string UserNameHash
		{
			get
			{
				return Math.Abs(GetDeterministicHashCode(CalculateUserName())).ToString("X");
			}
		}

		/// <summary>
		/// Uses two multiply-by-33-and-XOR accumulators, with even-index characters feeding
		/// hashCode and odd-index characters feeding hashCode2. For "a" the loop updates only
		/// hashCode and breaks at i == 0. Overflow wraps in the default unchecked context.
		/// </summary>
		public static int GetDeterministicHashCode(string str)
		{
			var hashCode = 352654597;
			var hashCode2 = hashCode;
			for (var i = 0; i < str.Length; i += 2)
			{
				hashCode = ((hashCode << 5) + hashCode) ^ str[i];
				if (i == str.Length - 1)
				{
					break;
				}

				hashCode2 = ((hashCode2 << 5) + hashCode2) ^ str[i + 1];
			}

			return hashCode + (hashCode2 * 1566083941);
		}

		private static string CalculateUserName()
		{
			const int lastRowIndexInPath = 3;
			var separators = new[] { Environment.NewLine };
			var appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData).Split(
				separators,
				StringSplitOptions.RemoveEmptyEntries);
			// If the split yields fewer than three entries, Environment.UserName is used.
			// Otherwise ^3 picks the third-from-last entry.
			return appDataPath.Length < lastRowIndexInPath ? Environment.UserName : appDataPath[^lastRowIndexInPath];
		}
	}
}
