/*
 * Translates between the stored-update model and its serialized DTO, on top of UpdatesStore, which
 * keeps one entry per channel. Load returns an EmptyStoredUpdate instead of null when a channel
 * has nothing saved. Save and both Clear overloads pass straight through to the store.
 */
using System;
using System.Runtime.ExceptionServices;

namespace Flare.Net.Internals.Storage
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
            var update = _store.Load(channel);
            // Callers can then call IsVersionCompatible without a null check; for the empty case
            // it always answers false.
            if (!update.HasValue) return new EmptyStoredUpdate();
            return Map(update.Value);
        }

        public void Save(StoredUpdate info)
        {
            _store.Store(Map(info));
        }

        public void Clear()
        {
            _store.Clear();
        }

        public void Clear(string channel)
        {
            _store.Clear(channel);
        }

        private static StoredUpdate Map(StoredUpdateDto update)
        {
            // The version round-trips through ToString and Version.Parse, e.g. 1.2.3 is saved as
            // "1.2.3". A stored string that no longer parses throws here.
            return new StoredUpdate(Version.Parse(update.Version), update.Channel, update.SetupPath)
            {
                Title = update.Title, Description = update.Description, Type = update.Type, Arguments = update.Arguments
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
