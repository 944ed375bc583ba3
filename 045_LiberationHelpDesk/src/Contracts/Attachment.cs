/*
 * Holds one file to attach to a ticket: its name and content stream.
 */
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Liberation.HelpDesk.Contracts
{
    public class Attachment
    {
        public string Name { get; set; }

        public Stream Data { get; set; }
    }
}
