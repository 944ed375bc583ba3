/*
 * Stands in for a channel with nothing stored: version 0.0, empty channel and path, and a match
 * with no version.
 */
using System;

namespace Flare.Net.Internals.Storage
{
    internal class EmptyStoredUpdate : StoredUpdate
    {
        public EmptyStoredUpdate()
            : base(new Version(), "", "")
        {
        }

        public override bool IsVersionCompatible(Version version)
        {
            // Always false, so even a caller passing 0.0 gets no match.
            return false;
        }
    }
}
