/*
 * Pairs an update type with a feed release. It exposes the release's version, text, download URL,
 * arguments and expected file length and hash, reading them from the release on each access.
 */
using System;
using Flare.Net.Internals.Feed.Models;
using Flare.Net.Internals.Utility;
#nullable enable
namespace Flare.Net.Internals
{
	internal sealed class UpdateContainer
	{
		private readonly Release _release;

		public UpdateContainer(UpdateType type, Release release)
		{
			Guard.NotNull(release, "release");
			Type = type;
			_release = release;
		}

		public UpdateType Type { get; }

		public Version Version => _release.Version;

		public string Title => _release.Title;

		public string Description => _release.Description;

		public Uri SetupUrl => _release.Update.Url;

		public string Arguments => _release.Update.Arguments;

		public int SetupFileLenght => _release.Update.ReliabilityOptions.Length;

		public string SetupFileHash => _release.Update.ReliabilityOptions.Hash;
	}
}
