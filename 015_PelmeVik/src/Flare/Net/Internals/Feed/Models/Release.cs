/*
 * Holds one feed release with its required version and update download. MinimumOsVersion defaults
 * to 0.0, so a release without minOSVersion passes UpdateFinder's OS filter.
 */
using System;
using PelmeVik.Flare.Net.Internals.Utility;
#nullable enable
namespace PelmeVik.Flare.Net.Internals.Feed.Models
{
	internal sealed class Release
	{
		public Release(Version version, Update update)
		{
			Guard.NotNull(version, "version");
			Guard.NotNull(update, "update");
			Version = version;
			Update = update;
		}

		public Version Version { get; }

		public string? Title { get; set; }

		public string? Description { get; set; }

		public Update Update { get; }

		public Version MinimumOsVersion { get; set; } = new Version();

	}
}
