/*
 * Small helpers for the IPC core: JSON serialization into UTF-8 bytes and Protobuf ByteString,
 * enum attribute lookup, header parsing, GZip compression, and dictionary and array conveniences.
 * The serialization path chains ToJsonStr, Utf8StringToBytes and BytesToGrpcBytes, each step
 * feeding the next. None of the methods keeps state between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Google.Protobuf;
using Newtonsoft.Json;

namespace Melranex.Communication.Ipc.Core.Utils
{
    internal static class Extensions
    {
        /// <summary>
        /// Gets description of enum value.
        /// </summary>
        public static string GetDescription(this Enum value) {
            // GetAttribute throws if the value names no single enum member. Otherwise a member
            // without a DescriptionAttribute falls back to its name, so an undecorated Red yields
            // "Red".
            var attr = value.GetAttribute<System.ComponentModel.DescriptionAttribute>();
            return attr?.Description ?? value.ToString();
        }

        /// <summary>
        /// Serialize object to json in bytes.
        /// </summary>
        public static byte[] SerializeObjectJsonBytes(this object instance)
        {
            // The bytes are the UTF-8 encoding of the JSON text from ToJsonStr, with no byte order
            // mark.
            return instance.ToJsonStr().Utf8StringToBytes();
        }

        /// <summary>
        /// Convert to json.
        /// </summary>
        public static string ToJsonStr(this object instance)
        {
            return JsonConvert.SerializeObject(instance);
        }

        /// <summary>
        /// Convert array of objects to array of json strings.
        /// </summary>
        public static string[] ToJsonStrArray(this IList<object> instances)
        {
            // Each element is serialized on its own, so the result holds one JSON document per
            // input in the same order; an empty list gives an empty array.
            int count = instances.Count;
            string[] arr = new string[count];
            for (int i = 0; i < count; ++i)
            {
                var instance = instances[i];
                arr[i] = instance.ToJsonStr();
            }

            return arr;
        }

        /// <summary>
        /// Convert string to grpc bytes.
        /// </summary>
        public static ByteString ToGrpcBytes(this string text)
        {
            return text.Utf8StringToBytes().BytesToGrpcBytes();
        }

        /// <summary>
        /// Convert bytes to grpc bytes.
        /// </summary>
        public static ByteString BytesToGrpcBytes(this byte[] text)
        {
            // CopyFrom copies the array, so later changes to the source bytes do not reach the
            // ByteString.
            return ByteString.CopyFrom(text);
        }

        /// <summary>
        /// Convert utf 8 string to bytes.
        /// </summary>
        public static byte[] Utf8StringToBytes(this string text)
        {
            return Encoding.UTF8.GetBytes(text);
        }

        public static T GetAttribute<T>(this System.Enum value)
            where T : System.Attribute
        {
            var type = value.GetType();
            // An undefined value formats as a number and a combined flags value as a comma list.
            // GetMember then finds nothing, and First throws InvalidOperationException.
            var memInfo = type.GetMember(value.ToString()).First();
            var attributes = memInfo.GetCustomAttributes(false);

            // Only attributes declared directly on the member are read; the result is null when
            // none is of type T.
            return attributes.OfType<T>().FirstOrDefault();
        }

        public static IEnumerable<Attribute> GetEnumMemberAttributes(this System.Enum value)
        {
            var type = value.GetType();
            // Unlike GetAttribute, an unmatched value yields null here instead of an exception, so
            // callers must check for null.
            var memInfo = type.GetMember(value.ToString()).FirstOrDefault();
            if (memInfo == null)
            {
                return null;
            }
            var attributes = memInfo.GetCustomAttributes(false);
            return attributes.OfType<System.Attribute>();
        }

        public static IEnumerable<T> GetValues<T>()
        {
            // T has no enum constraint, so a non-enum T makes Enum.GetValues throw
            // ArgumentException at run time.
            var values = Enum.GetValues(typeof(T));
            return values.Cast<T>();
        }

        /// <summary>
        /// Convert array of headers to map.
        /// </summary>
        /// <param name="headers">Array of headers.</param>
        public static Dictionary<string, string> GetHeadersAsDict(
            this string[] headers)
        {
            var dict = new Dictionary<string, string>(headers.Length);
            foreach (var h in headers)
            {
                // The split is at the first '=', so "a=b=c" gives key "a" and value "b=c". A
                // header without '=' maps to an empty value, and a repeated key keeps its last
                // value because the indexer overwrites.
                var eqIndex = h.IndexOf('=');
                if (eqIndex != -1)
                {
                    dict[h.Substring(0, eqIndex)] = h.Substring(eqIndex + 1);
                }
                else
                {
                    dict[h] = string.Empty;
                }
            }

            return dict;
        }

        /// <summary>
        /// Unzip bytes.
        /// </summary>
        public static byte[] Decompress(this byte[] input)
        {
            using (MemoryStream inputStream = new MemoryStream(input))
            using (GZipStream gzipStream = new GZipStream(inputStream, CompressionMode.Decompress))
            using (MemoryStream outputStream = new MemoryStream(input.Length * 2))
            {
                // Reads the whole decompressed stream; input that is not valid GZip data makes
                // this read throw.
                gzipStream.CopyTo(outputStream);
                return outputStream.ToArray();
            }
        }

        /// <summary>
        /// Zip.
        /// </summary>
        public static byte[] Compress(this byte[] input)
        {
            using (MemoryStream outputStream = new MemoryStream(input.Length / 2))
            {
                // The GZip stream is disposed before ToArray so its buffered data and trailer are
                // flushed into outputStream. Reading earlier would give truncated output.
                using (GZipStream gzipStream = new GZipStream(outputStream, CompressionMode.Compress))
                {
                    gzipStream.Write(input, 0, input.Length);
                }

                return outputStream.ToArray();
            }
        }

        /// <summary>
        /// Wraps a value already at hand as a completed task, for members that must return a Task.
        /// </summary>
        public static Task<T> AsTask<T>(this T obj)
        {
            return Task.FromResult(obj);
        }

        /// <summary>
        /// Throws ArgumentException on a duplicate key, as Dictionary.Add does; AddOrUpdate
        /// overwrites instead.
        /// </summary>
        public static void Add<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, KeyValuePair<TKey, TValue> kvp)
        {
            dictionary.Add(kvp.Key, kvp.Value);
        }

        public static void AddOrUpdate<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, KeyValuePair<TKey, TValue> kvp)
        {
            // Either branch leaves kvp.Value stored under kvp.Key, so an existing entry is
            // replaced rather than raising an exception.
            if (dictionary.ContainsKey(kvp.Key))
            {
                dictionary[kvp.Key] = kvp.Value;
            }
            else
            {
                dictionary.Add(kvp.Key, kvp.Value);
            }
        }

        public static void TryRemove<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key)
        {
            // A missing key returns with no change and no signal to the caller.
            if (!dictionary.ContainsKey(key))
            {
                return;
            }
            dictionary.Remove(key);
        }

        public static T[] Copy<T>(this T[] source)
        {
            // Shallow copy: elements of reference type are shared with the source array.
            T[] newArray = new T[source.Length];
            Array.Copy(source, newArray, source.Length);
            return newArray;
        }
    }
}
