/*
 * Serialized form of a stored update, with Version kept as a string.
 */
using System.Runtime.Serialization;

namespace Flare.Net.Internals.Storage
{
    /// <summary>
    /// The contract name and namespace must match files already written. If they don't, reading
    /// fails and UpdatesStore falls back to an empty collection.
    /// </summary>
    [DataContract(
        Name = "StoredUpdate",
        Namespace = "http://schemas.datacontract.org/2004/07/UpdatesStore")]
    internal class StoredUpdateDto
    {
        /// <summary>
        /// Members marked IsRequired must be present in the XML, or deserialization throws.
        /// </summary>
        [DataMember(Name = "Version", IsRequired = true)]
        public string Version { get; set; }

        [DataMember(Name = "SetupPath", IsRequired = true)]
        public string SetupPath { get; set; }

        [DataMember(Name = "Channel", IsRequired = true)]
        public string Channel { get; set; }

        /// <summary>
        /// A missing Type deserializes as the default value 0, which is None.
        /// </summary>
        [DataMember(Name = "Type")]
        public UpdateType Type { get; set; }

        [DataMember(Name = "Title")]
        public string Title { get; set; }

        [DataMember(Name = "Description")]
        public string Description { get; set; }

        [DataMember(Name = "Arguments")]
        public string Arguments { get; set; }
    }
}
