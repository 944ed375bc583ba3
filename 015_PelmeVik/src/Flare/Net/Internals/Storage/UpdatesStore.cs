/*
 * Stores saved update records, one per channel, in a single isolated storage file as XML written
 * by DataContractSerializer. Each Store reads the whole collection, drops any entry for the same
 * channel, appends the new one and rewrites the file. Load reads the file on every call and
 * returns the first matching channel. Channel matching ignores case.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using PelmeVik.Flare.Net.Internals.Utility;
#nullable enable
namespace PelmeVik.Flare.Net.Internals.Storage
{
	internal class UpdatesStore
	{
		[DataContract(Name = "StoredUpdatesCollection", Namespace = "http://schemas.datacontract.org/2004/07/UpdatesStore")]
		private class StoredUpdatesCollection
		{
			private List<StoredUpdateDto>? _storedUpdates;

			/// <summary>
			/// The getter creates the list on first use, so it never returns null even when the
			/// serializer leaves the field unset.
			/// </summary>
			[DataMember(Name = "StoredUpdates")]
			public List<StoredUpdateDto> StoredUpdates => _storedUpdates ?? (_storedUpdates = new List<StoredUpdateDto>());
		}

		private const string FileName = "StoredUpdates.dat";

		private readonly DataContractSerializer _serializer;

		private readonly Func<IsolatedStorageFile> _isoStorageFactory;

		public UpdatesStore(Func<IsolatedStorageFile> isoStorageFactory)
		{
			_serializer = new DataContractSerializer(typeof(StoredUpdatesCollection), "StoredUpdatesCollection", "StoredUpdates");
			_isoStorageFactory = isoStorageFactory;
		}

		public void Store(StoredUpdateDto value)
		{
			StoredUpdatesCollection store = LoadUpdatesCollection();
			// Because removal ignores case, saving channel "Beta" replaces a record stored as
			// "beta".
			store.StoredUpdates.RemoveAll((StoredUpdateDto d) => d.Channel.EqualsIgnoringCase(value.Channel));
			store.StoredUpdates.Add(value);
			using IsolatedStorageFile file = _isoStorageFactory();
			using IsolatedStorageFileStream isoStream = file.CreateFile("StoredUpdates.dat");
			using StreamWriter streamWriter = new StreamWriter(isoStream);
			using XmlTextWriter textWriter = new XmlTextWriter(streamWriter);
			// The using declarations dispose in reverse order at the end of the method, so the XML
			// writer flushes before the stream closes. CreateFile replaces any earlier file
			// contents.
			_serializer.WriteObject(textWriter, store);
		}

		public Option<StoredUpdateDto> Load(string channel)
		{
			// FirstOrDefault gives null when nothing matches, and the implicit conversion turns
			// that into an Option without a value.
			return (from s in LoadUpdatesCollection().StoredUpdates
				where s.Channel.EqualsIgnoringCase(channel)
				select s).FirstOrDefault();
		}

		private StoredUpdatesCollection LoadUpdatesCollection()
		{
			try
			{
				using IsolatedStorageFile file = _isoStorageFactory();
				if (!file.FileExists("StoredUpdates.dat"))
				{
				    return new StoredUpdatesCollection();
				}
				using IsolatedStorageFileStream isoStream = file.OpenFile("StoredUpdates.dat", FileMode.Open);
				try
				{
				    return (StoredUpdatesCollection)_serializer.ReadObject(isoStream);
				}
				catch (SerializationException)
				{
				    return new StoredUpdatesCollection();
				}
			}
			catch (Exception)
			{
				// Any failure, including an unreadable or corrupt file, yields an empty
				// collection, so a later Store overwrites the file with only its new record.
				return new StoredUpdatesCollection();
			}
		}
	}
}
