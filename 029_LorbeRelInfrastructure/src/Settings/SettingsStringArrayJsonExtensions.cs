/*
 * Parses JSON text stored in settings into string, enum and string-pair arrays.
 */
using LorbeRel.Shared;
using System;
using System.Text.Json;

namespace LorbeRel.Infrastructure.Settings
{
	public static class SettingsStringArrayJsonExtensions
	{
		public static string[] GetStringArray(this string json)
		{
			// Null, blank and malformed JSON all return null, so callers cannot tell them apart.
			if (string.IsNullOrWhiteSpace(json))
			{
				return null;
			}

			try
			{
				return JsonSerializer.Deserialize<string[]>(json);
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Returns an empty array instead of null. Each unparsable entry becomes defaultValue, so
		/// ["Bogus"] yields one element equal to default(T).
		/// </summary>
		public static T[] GetEnumArray<T>(this string json, T defaultValue = default(T)) where T : struct
		{
			if (string.IsNullOrWhiteSpace(json))
			{
				return Array.Empty<T>();
			}

			var stringArray = GetStringArray(json);
			if (stringArray == null)
			{
				return Array.Empty<T>();
			}

			return stringArray
				.SelectToArray(text => Enum.TryParse<T>(text, out var result) ? result : defaultValue);
		}

		/// <summary>
		/// Unlike GetStringArray, this method does not catch exceptions, so malformed JSON throws
		/// JsonException.
		/// </summary>
		public static Tuple<string, string>[] GetStringTuples(this string json)
		{
			return string.IsNullOrWhiteSpace(json)
				? null
				: JsonSerializer.Deserialize<Tuple<string, string>[]>(json);
		}
	}
}
