/*
 * Represents an update already saved for a channel, identified by version, channel and setup path;
 * UpdateRepository maps it to and from StoredUpdateDto.
 */
using System;
using Flare.Net.Utility;

namespace Flare.Net.Internals.Storage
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

        public string SetupPath { get; }

        public string Description { get; set; }

        public string Channel { get; }

        public string Title { get; set; }

        public UpdateType Type { get; set; }

        public string Arguments { get; set; }

        public virtual bool IsVersionCompatible(Version version)
        {
            // Version equality compares every component, so 1.2 and 1.2.0 differ because their
            // Build parts are -1 and 0.
            return Version == version;
        }
    }
}
