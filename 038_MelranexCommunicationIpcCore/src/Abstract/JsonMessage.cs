/*
 * Base for messages sent as JSON. Instances turn themselves into a JSON string or UTF-8 bytes with
 * Newtonsoft.Json, and the static FromJson overloads rebuild a derived type from bytes or text.
 * The byte overload decodes UTF-8 and passes the text to the string overload, so both paths record
 * the received text in OriginalMessage.
 */
using System.Linq;
using System.Text;
using Newtonsoft.Json;

namespace Melranex.Communication.Ipc.Core.Abstract
{
    public abstract class JsonMessage
    {
        /// <summary>
        /// Original message.
        /// </summary>
        [JsonIgnore]
        public string OriginalMessage { get; private set; }

        /// <summary>
        /// Serializes to json string.
        /// </summary>
        /// <returns></returns>
        public string ToJson()
        {
            // SerializeObject uses the runtime type, so the derived class's properties are
            // written; OriginalMessage is left out because of JsonIgnore.
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Serializes to json string as bytes.
        /// </summary>
        /// <returns></returns>
        public byte[] ToJsonBytes()
        {
            return Encoding.UTF8.GetBytes(ToJson());
        }

        /// <summary>
        /// Deserializes from a json string as bytes.
        /// </summary>
        /// <param name="messageBytes"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T FromJson<T>(byte[] messageBytes) where T : JsonMessage
        {
            return FromJson<T>(Encoding.UTF8.GetString(messageBytes));
        }

        /// <summary>
        /// Deserializes from a json string.
        /// </summary>
        /// <param name="messageString"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T FromJson<T>(string messageString) where T : JsonMessage
        {
            var msg = JsonConvert.DeserializeObject<T>(messageString);
            // OriginalMessage is JsonIgnore'd and has a private setter, so this assignment is the
            // only way it gets a value.
            msg.OriginalMessage = messageString;
            return msg;
        }
    }
}
