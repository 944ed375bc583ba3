/*
 * Holds one parsed feed channel. Its name is fixed at construction, the parser fills the release
 * and deprecated-version lists, and MinimumReleaseVersion stays 0.0 when the feed sets none.
 */
using System;
using System.Collections.Generic;
using PelmeVik.Flare.Net.Internals.Utility;
#nullable enable
namespace PelmeVik.Flare.Net.Internals.Feed.Models
{
	internal sealed class Channel
	{
		public Channel(string name)
		{
			Guard.NotEmpty(name, "name", null);
			Name = name;
		}

		public string Name { get; }

		public string? Title { get; set; }

		public string? Description { get; set; }

		public Version MinimumReleaseVersion { get; set; } = new Version();


		public IList<Release> Releases { get; } = new List<Release>();


		public IList<Version> DeprecatedReleases { get; } = new List<Version>();

	}
}
