using System;
using System.Text;
using Newtonsoft.Json;

namespace Melranex.Communication.Ipc.Routing.Common
{
    public static class DataSerializer
    {
        public static string BytesToUtf8String(byte[] bytes) => Encoding.UTF8.GetString(bytes);

        /// <summary>
        /// JSON to the given type; void methods and empty answers give null.
        /// </summary>
        public static object DeserializeToType(string json, Type type) =>
            type == typeof(void) || string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject(json, type);
    }
}
