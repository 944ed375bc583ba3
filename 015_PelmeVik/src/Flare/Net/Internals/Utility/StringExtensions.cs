/*
 * Ordinal, case-insensitive string equality; two nulls compare equal, but a single null does not.
 */
using System;
#nullable enable
namespace PelmeVik.Flare.Net.Internals.Utility
{
	internal static class StringExtensions
	{
		public static bool EqualsIgnoringCase(this string? value, string? other)
		{
			return string.Equals(value, other, StringComparison.OrdinalIgnoreCase);
		}
	}
}
