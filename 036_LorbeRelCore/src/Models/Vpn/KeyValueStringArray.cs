/*
 * An ordered array of string pairs that mimics a read-only string dictionary and round-trips
 * through Json.NET as a list of objects with Item1 and Item2 keys. Build copies a Dictionary into
 * the array, and the implicit conversion copies it back out. The indexer, ContainsKey and Add scan
 * or grow the array linearly. Add does not keep keys unique, so a lookup returns the first match,
 * while the conversion to a dictionary keeps the last one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LorbeRel.Core.Models.Vpn
{
    /// <summary>
    /// This class-level attribute makes Json.NET use KeyValueStringArrayConverter wherever this
    /// type is serialized or deserialized.
    /// </summary>
    [JsonConverter(typeof(KeyValueStringArrayConverter))]
    public class KeyValueStringArray : IEnumerable<(string, string)>
    {
        //It's public for json.net deserialization via casting
        public (string Item1, string Item2)[] Values;

        /// <summary>
        /// Pairs follow the dictionary's enumeration order; a null dictionary throws at the Count
        /// check in BuildArrayValues.
        /// </summary>
        public static KeyValueStringArray Build(Dictionary<string, string> metaDictionary)
        {
            return new KeyValueStringArray()
            {
                Values = BuildArrayValues(metaDictionary)
            };
        }

        /// <summary>
        /// Later pairs overwrite earlier ones with the same key, so [("a","1"),("a","2")] yields
        /// {a: "2"}. A null key makes Dictionary throw ArgumentNullException, and a null Values
        /// array throws when it is enumerated.
        /// </summary>
        public static implicit operator Dictionary<string, string>(KeyValueStringArray keyValueStringArray)
        {
            Dictionary<string, string> metaData = new Dictionary<string, string>();
            foreach ((string Item1, string Item2) keyValue in keyValueStringArray.Values)
            {
                metaData[keyValue.Item1] = keyValue.Item2;
            }

            return metaData;
        }

        #region ReadOnly dictionary simulation

        /// <summary>
        /// Scans every pair with ordinal string equality, and Any throws if Values is null.
        /// </summary>
        public bool ContainsKey(string key)
        {
            return Values.Any( valueTuple => valueTuple.Item1 == key );
        }

        /// <summary>
        /// Each get or set is a linear O(n) scan that acts on the first pair whose key matches.
        /// </summary>
        public string this[string key]
        {
            get
            {
                foreach ((string Item1, string Item2) keyValue in Values)
                {
                    if (keyValue.Item1 == key)
                    {
                        return keyValue.Item2;
                    }
                }

                // Like a Dictionary, a missing key throws KeyNotFoundException, with the key as
                // the message.
                throw new KeyNotFoundException(key);
            }
            set
            {
                // Setting replaces the first matching pair in place and keeps its position, while
                // a new key is appended at the end.
                int index = IndexOf(key);
                if (index == -1)
                {
                    // if item was not present, then add, otherwise replace
                    Add(key, value);
                    return;
                }

                Values[index] = (key, value);
            }
        }

        /// <summary>
        /// Copies the array to a list and back, so each call allocates a new array of length n+1
        /// and never checks whether the key already exists.
        /// </summary>
        public void Add(string key, string value)
        {
            List<(string, string)> list = Values.ToList();
            list.Add( (key, value) );
            Values = list.ToArray();
        }

        private int IndexOf(string key)
        {
            for (int i = 0; i < Values.Length; i++)
            {
                if (Values[i].Item1 == key)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// An empty dictionary returns the shared empty array instead of allocating a new one.
        /// </summary>
        private static (string, string)[] BuildArrayValues(Dictionary<string, string> stringsDictionary)
        {
            if (stringsDictionary.Count == 0)
            {
                return Array.Empty<(string, string)>();
            }

            List<(string, string)> listOfValues = new List<(string, string)>();
            foreach (KeyValuePair<string, string> keyValuePair in stringsDictionary)
            {
                listOfValues.Add((keyValuePair.Key, keyValuePair.Value));
            }

            return listOfValues.ToArray();
        }

        #endregion

        #region IEnumerable impl

        public IEnumerator<(string, string)> GetEnumerator()
        {
            // The cast is needed because an array's own GetEnumerator returns the non-generic
            // IEnumerator.
            return ((IEnumerable<(string, string)>) Values).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

    }

    public class KeyValueStringArrayConverter : JsonConverter<KeyValueStringArray>
    {
        /// <summary>
        /// Writes each pair as an object with Item1 and Item2 keys, the shape ReadJson expects, so
        /// [("cc","de")] becomes [{"Item1":"cc","Item2":"de"}].
        /// </summary>
        public override void WriteJson(JsonWriter writer, KeyValueStringArray value, JsonSerializer serializer)
        {
            JArray arr = new JArray();
            foreach ((string key, string keyValue) in value.Values)
            {
                JObject jsonValue = new JObject()
                {
                    ["Item1"] = key,
                    ["Item2"] = keyValue
                };
                arr.Add(jsonValue);
            }
            arr.WriteTo(writer);
        }

        /// <summary>
        /// A JSON null yields null. Any other token must load as an array of objects, and each
        /// object needs both Item1 and Item2, because a missing key gives a null token and calling
        /// ToObject on it throws.
        /// </summary>
        public override KeyValueStringArray ReadJson(JsonReader reader, Type objectType, KeyValueStringArray existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            if(reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            JArray arr = JArray.Load(reader);
            // The list is presized to the element count, since every element yields exactly one
            // pair.
            List<(string, string)> list = new List<(string, string)>(arr.Count);
            foreach (JToken jsonValue in arr)
            {
                string strKey = jsonValue["Item1"].ToObject<string>();
                string value = jsonValue["Item2"].ToObject<string>();
                list.Add((strKey, value));
            }
            (string, string)[] toReturn = list.ToArray();
            return new KeyValueStringArray()
            {
                Values = toReturn
            };
        }
    }
} 
