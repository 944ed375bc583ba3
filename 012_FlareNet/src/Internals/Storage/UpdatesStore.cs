/*
 * Persists stored updates in a single XML file in isolated storage, with Store keeping one entry
 * per channel. Every operation reads the whole collection, changes it in memory and writes it
 * back. Each read or write opens a fresh IsolatedStorageFile from the factory and disposes it
 * afterwards. Channel matching is ordinal and case-insensitive. Reading is forgiving: a missing,
 * unreadable or undeserializable file counts as an empty collection, which the next write
 * replaces.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using Flare.Net.Internals.Utility;

namespace Flare.Net.Internals.Storage
{
    internal class UpdatesStore
    {
        private const string FileName = "StoredUpdates.dat";
        private readonly DataContractSerializer _serializer;
        private readonly Func<IsolatedStorageFile> _isoStorageFactory;

        public UpdatesStore(Func<IsolatedStorageFile> isoStorageFactory)
        {
            // The root name and namespace passed here fix the XML root of the file; changing them
            // stops existing files from deserializing.
            _serializer = new DataContractSerializer(typeof(StoredUpdatesCollection),
                "StoredUpdatesCollection", "StoredUpdates");

            _isoStorageFactory = isoStorageFactory;
        }

        public void Store(StoredUpdateDto value)
        {
            var updatesCollection = LoadUpdatesCollection();
            // All case-insensitive matches are removed first, so saving for "Beta" replaces a
            // saved "beta" entry instead of adding a second one.
            updatesCollection.StoredUpdates.RemoveAll(d => d.Channel.EqualsIgnoringCase(value.Channel));
            updatesCollection.StoredUpdates.Add(value);
            SaveUpdatesCollection(updatesCollection);
        }

        public Option<StoredUpdateDto> Load(string channel)
        {
            // FirstOrDefault yields null when nothing matches, and the implicit conversion turns
            // that into an Option without a value.
            return LoadUpdatesCollection().StoredUpdates.FirstOrDefault(s => s.Channel.EqualsIgnoringCase(channel));
        }

        private StoredUpdatesCollection LoadUpdatesCollection()
        {
            try
            {
                using (var storage = _isoStorageFactory())
                {
                    // No file yet is treated as nothing stored.
                    if (!storage.FileExists(FileName)) return new StoredUpdatesCollection();

                    using (var stream = storage.OpenFile(FileName, FileMode.Open))
                    {
                        try
                        {
                            return (StoredUpdatesCollection) _serializer.ReadObject(stream);
                        }
                        catch (SerializationException)
                        {
                            // Content that fails to deserialize is treated as empty rather than
                            // reported.
                            return new StoredUpdatesCollection();
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any other failure, such as being unable to open the store, also reads as empty,
                // so Load reports no update rather than throwing.
                return new StoredUpdatesCollection();
            }
        }

        private void SaveUpdatesCollection(StoredUpdatesCollection updatesCollection)
        {
            // CreateFile overwrites any existing file, so the written collection fully replaces
            // the old contents. Unlike reading, failures here propagate to the caller.
            using (var storage = _isoStorageFactory())
            using (var stream = storage.CreateFile(FileName))
            using (var streamWriter = new StreamWriter(stream))
            using (var xmlWriter = new XmlTextWriter(streamWriter))
            {
                _serializer.WriteObject(xmlWriter, updatesCollection);
            }
        }

        public void Clear()
        {
            var updatesCollection = LoadUpdatesCollection();
            updatesCollection.StoredUpdates.Clear();
            SaveUpdatesCollection(updatesCollection);
        }

        public void Clear(string channel)
        {
            var updatesCollection = LoadUpdatesCollection();
            updatesCollection.StoredUpdates.RemoveAll(d => d.Channel.EqualsIgnoringCase(channel));
            SaveUpdatesCollection(updatesCollection);
        }

        [DataContract(
            Name = "StoredUpdatesCollection",
            Namespace = "http://schemas.datacontract.org/2004/07/UpdatesStore")]
        private class StoredUpdatesCollection
        {
            private List<StoredUpdateDto> _storedUpdates;

            [DataMember(Name = "StoredUpdates")]
            public List<StoredUpdateDto> StoredUpdates => _storedUpdates ??
                                                          (_storedUpdates = new List<StoredUpdateDto>());
        }
    }
}
