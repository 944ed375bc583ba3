/*
 * Base class for messages that turn into and back from JSON through Newtonsoft.Json, either as
 * strings or as UTF-8 bytes. FromJson keeps the exact input text on the resulting object.
 */
using Newtonsoft.Json;
using System.Text;

namespace Melranex.Communication.Ipc.Data.Abstract
{
    public abstract class JsonMessage
    {
        /// <summary>
        /// JsonIgnore keeps the raw input out of ToJson output, and the private setter means only
        /// FromJson can set it.
        /// </summary>
        [JsonIgnore]
        public string OriginalMessage { get; private set; }

        public string ToJson()
        {
            // SerializeObject(this) works from the runtime type, so a subclass's properties are
            // written too.
            var json = JsonConvert.SerializeObject(this);
            return json;
        }

        public byte[] ToJsonBytes()
        {
            return Encoding.UTF8.GetBytes(ToJson());
        }

        /// <summary>
        /// Maps a json byte array to a message.
        /// </summary>
        public static T FromJson<T>(byte[] messageBytes) where T : JsonMessage
        {
            return FromJson<T>(Encoding.UTF8.GetString(messageBytes));
        }

        /// <summary>
        /// Maps a json string to a message.
        /// </summary>
        public static T FromJson<T>(string messageString) where T : JsonMessage
        {
            var message = JsonConvert.DeserializeObject<T>(messageString);
            message.OriginalMessage = messageString;
            return message;
        }

        protected JsonMessage()
        {

        }
    }
}
