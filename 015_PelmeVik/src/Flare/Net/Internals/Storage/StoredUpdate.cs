/*
 * Describes a setup file already downloaded for a channel, in the form the repository loads and
 * saves.
 */
using System;
using PelmeVik.Flare.Net.Internals.Utility;
#nullable enable
namespace PelmeVik.Flare.Net.Internals.Storage
{
	internal class StoredUpdate
	{
		public StoredUpdate(Version version, string channel, string setupPath)
		{
			Guard.NotNull(version, "version");
			Version = version;
			Channel = channel;
			SetupPath = setupPath;
		}

		public Version Version { get; }

		public string? SetupPath { get; }

		public string? Description { get; set; }

		public string? Channel { get; }

		public string? Title { get; set; }

		public UpdateType Type { get; set; }

		public string? Arguments { get; set; }

		public virtual bool IsVersionCompatible(Version version)
		{
			// Version equality compares every component, so 1.2 and 1.2.0 differ: the unset build
			// part is -1 in one and 0 in the other.
			return Version == version;
		}
	}
}
