/*
 * Chooses the release to offer a user from the parsed feed channels. It marks that release
 * required when the user's version is below the channel's minimum release version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Flare.Net.Internals.Feed.Models;
using Flare.Net.Internals.Utility;
#nullable enable
namespace Flare.Net.Internals
{
	internal sealed class UpdateFinder
	{
		public Option<UpdateContainer> Find(IList<Channel> channels, string userChannel, Version userReleaseVersion, Version userOsVersion)
		{
			Guard.NotNull(userReleaseVersion, "userReleaseVersion");
			Guard.NotNull(userOsVersion, "userOsVersion");
			// A null result from FindUpdate still becomes an Option without a value, because
			// Option treats a null reference as empty.
			return Option<UpdateContainer>.Some(FindUpdate(channels, userChannel, userReleaseVersion, userOsVersion));
		}

		private static UpdateContainer? FindUpdate(IList<Channel> channels, string userChannel, Version userReleaseVersion, Version userOsVersion)
		{
			Channel channel = channels.FirstOrDefault((Channel c) => c.Name.EqualsIgnoringCase(userChannel));
			if (channel == null)
			{
				channel = channels.FirstOrDefault((Channel c) => c.Name.EqualsIgnoringCase("default"));
			}
			if (channel == null)
			{
				return null;
			}
			// Example: a user on 1.2 with OS 10.0, and releases 1.3 (minOS 10.0) and 1.5 (minOS
			// 11.0), gets 1.3. A channel minimum of 1.3 makes it Required; otherwise it is Normal.
			Release release = channel.Releases.Where((Release r) => userOsVersion >= r.MinimumOsVersion).OrderByDescending((Release r) => r.Version).FirstOrDefault();
			if (release == null || release.Version <= userReleaseVersion)
			{
				return null;
			}
			if (channel.MinimumReleaseVersion > userReleaseVersion)
			{
				return new UpdateContainer(UpdateType.Required, release);
			}
			return new UpdateContainer(UpdateType.Normal, release);
		}
	}
}
