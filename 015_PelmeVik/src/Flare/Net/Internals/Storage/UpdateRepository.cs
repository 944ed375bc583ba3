/*
 * Converts between StoredUpdate and its serializable DTO around UpdatesStore, keyed by channel.
 */
using System;
#nullable enable
namespace PelmeVik.Flare.Net.Internals.Storage
{
	internal class UpdateRepository
	{
		private readonly UpdatesStore _store;

		public UpdateRepository(UpdatesStore store)
		{
			_store = store;
		}

		public StoredUpdate Load(string channel)
		{
			var result = _store.Load(channel);
			// A channel with no saved record yields an EmptyStoredUpdate rather than null.
			if (!result.HasValue)
			{
			    return new EmptyStoredUpdate();
			}
			return Map(result.Value);
		}

		public void Save(StoredUpdate info)
		{
			_store.Store(Map(info));
		}

		private static StoredUpdate Map(StoredUpdateDto update)
		{
			// Version.Parse throws if the saved text is missing or malformed. The text comes from
			// Version.ToString in the other Map, so saved values round-trip.
			return new StoredUpdate(Version.Parse(update.Version), update.Channel, update.SetupPath)
			{
				Title = update.Title, 
				Description = update.Description, 
				Type = update.Type,
				Arguments = update.Arguments
			};
		}

		private static StoredUpdateDto Map(StoredUpdate update)
		{
			return new StoredUpdateDto
			{
				Title = update.Title, 
				Description = update.Description, 
				Type = update.Type, 
				Channel = update.Channel, 
				SetupPath = update.SetupPath,
				Version = update.Version.ToString(),
				Arguments = update.Arguments
			};
		}
	}
}
