/*
 * Record for a channel with nothing saved; it never reports a compatible version.
 */
using System;
#nullable enable
namespace PelmeVik.Flare.Net.Internals.Storage
{
	internal class EmptyStoredUpdate : StoredUpdate
	{
		public EmptyStoredUpdate()
			: base(new Version(), "", "")
		{
		}

		public override bool IsVersionCompatible(Version version)
		{
			return false;
		}
	}
}
