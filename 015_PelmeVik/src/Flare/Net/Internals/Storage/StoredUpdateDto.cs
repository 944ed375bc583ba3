/*
 * Data contract for one saved update record. The contract and member names fix the XML written to
 * the store file, so changing them stops existing files from being read. Version is kept as text.
 * A missing required member makes deserialization fail.
 */
using System;
using System.Runtime.Serialization;
#nullable enable
namespace PelmeVik.Flare.Net.Internals.Storage
{
	[DataContract(Name = "StoredUpdate", Namespace = "http://schemas.datacontract.org/2004/07/UpdatesStore")]
	internal class StoredUpdateDto
	{
		[DataMember(Name = "Version", IsRequired = true)]
		public string? Version { get; set; }

		[DataMember(Name = "SetupPath", IsRequired = true)]
		public string? SetupPath { get; set; }

		[DataMember(Name = "Channel", IsRequired = true)]
		public string? Channel { get; set; }

		[DataMember(Name = "Type")]
		public UpdateType Type { get; set; }

		[DataMember(Name = "Title")]
		public string? Title { get; set; }

		[DataMember(Name = "Description")]
		public string? Description { get; set; }

		[DataMember(Name = "Arguments")]
		public string? Arguments { get; set; }
	}
}
