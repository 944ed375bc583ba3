using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using LorbeRel.Resources.Properties;
using LorbeRel.Shared;

namespace LorbeRel.Core.Extensions;

/// <summary>
/// Writes enums as their EnumMember text or name, and reads them back from text or integers,
/// falling back to a member named "Unknown".
/// </summary>
public class DefaultValueStringEnumConverter : JsonConverter
{
    /// <summary>
    /// Per-enum lookup tables, built lazily and reused after the first use of each type.
    /// </summary>
    private readonly Dictionary<Type, SerializationData> _mapping = new();
    /// <summary>
    /// Guards _mapping, a plain Dictionary that is not safe for concurrent writers.
    /// </summary>
    private readonly object _mutex = new();

    /// <summary>
    /// Whether this converter is able to convert the provided type.
    /// </summary>
    /// <param name="objectType">Object being converted to a string or from a string.</param>
    /// <returns>
    /// Whether this converter is able to convert the provided type
    /// </returns>
    public override bool CanConvert(Type objectType)
    {
        // For Nullable<T>, checks T, so both MyEnum and MyEnum? are handled.
        var convertType = IsNullableType(objectType) ? Nullable.GetUnderlyingType(objectType) : objectType;
        return convertType!.IsEnum;
    }

    /// <summary>
    /// Overrides <see cref="JsonConverter.ReadJson"/> to convert a string to an enum value
    /// </summary>
    /// <param name="reader">Reader with JSON and position in it to read.</param>
    /// <param name="objectType">Type being deserialized.</param>
    /// <param name="existingValue">Current value used if updating.</param>
    /// <param name="serializer">JsonSerializer being used in this operation.</param>
    /// <returns>
    /// Returns enum value being deserialized.
    /// </returns>
    public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
        JsonSerializer serializer)
    {
        // Lock covers map building, so two threads cannot build the same type at once.
        lock (_mutex)
        {
            var isNullable = IsNullableType(objectType);
            // Maps are keyed by the underlying enum, so MyEnum and MyEnum? share one entry.
            var underlyingType = isNullable ? Nullable.GetUnderlyingType(objectType) : objectType;
            var serializationData = InitializeMap(underlyingType);
            return ReadJsonEnumItem(reader, serializationData, isNullable);
        }
    }

    /// <summary>
    /// Overrides <see cref="JsonConverter.WriteJson" /> to convert enum to a string.
    /// </summary>
    /// <param name="writer">The writer.</param>
    /// <param name="value">Value to write.</param>
    /// <param name="serializer">The calling serializer.</param>
    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        lock (_mutex)
        {
            // Uses the runtime type; a boxed Nullable<T> value is already boxed as T, so no
            // unwrapping is needed.
            var type = value.GetType();
            var data = ToValue(InitializeMap(type), value);
            writer.WriteValue(data);
        }
    }

    /// <summary>
    /// Tries an integer or a string lookup; any other token, or a value with no match, falls
    /// through to the fallback.
    /// </summary>
    private static object ReadJsonEnumItem(
        JsonReader reader,
        SerializationData serializationData,
        bool isNullable)
    {
        switch (reader.TokenType)
        {
            case JsonToken.Integer:
                // Convert.ToInt32 throws OverflowException for integers outside the int range.
                var intValue = Convert.ToInt32(reader.Value);
                var intEnumItem = FromIntValue(serializationData, intValue);

                if (intEnumItem != null)
                {
                    return intEnumItem;
                }

                break;
            case JsonToken.String:
                var value = (string)reader.Value!;
                var enumItem = FromValue(serializationData, value);

                if (enumItem != null)
                {
                    return enumItem;
                }

                break;
        }

        // Nullable targets get null when nothing matches; non-nullable targets get Unknown or an
        // exception.
        return isNullable ? null : ReadNonNullableValue(serializationData, reader);
    }

    /// <summary>
    /// Linear scan over all defined values; a number with no matching member returns null and is
    /// never cast blindly.
    /// </summary>
    private static object FromIntValue(SerializationData serializationData, int enumVal)
    {
        foreach (var item in serializationData.Values)
        {
            // [Int value, Enum value]
            if (item.Item1 == enumVal)
            {
                return item.Item2;
            }
        }

        return null;
    }

    /// <summary>
    /// Throws when the enum defines no member named Unknown, quoting the raw value and the enum
    /// type.
    /// </summary>
    private static object ReadNonNullableValue(SerializationData serializationData, JsonReader reader)
    {
        return serializationData.UnknownValue
               ?? throw new JsonSerializationException(string.Format(Exceptions.UnableToParseToEnum, reader.Value,
                   serializationData.EnumType));
    }

    /// <summary>
    /// Call only while holding _mutex, because this method reads and writes _mapping.
    /// </summary>
    private SerializationData InitializeMap(Type enumType)
    {
        if (_mapping.TryGetValue(enumType, out var data))
        {
            return data;
        }

        // The public static fields of an enum are exactly its members.
        var enumItems = enumType.GetFields(BindingFlags.Static | BindingFlags.Public);

        //[to string, to string hash, enum value]
        var fromValueMap = new List<(string, int, object)>(enumItems.Length);

        //[enum value, to string]
        var toValueMap = new List<(int, string)>(enumItems.Length);

        foreach (var enumMember in enumItems)
        {
            var defaultValue = enumMember.Name;

            // Parsing by name recovers the boxed member value for this field.
            var enumValue = Enum.Parse(enumType, defaultValue);
            var attribute = enumMember.GetCustomAttribute<EnumMemberAttribute>();
            if (attribute?.Value is not null)
            {
                var enumMemberValue = attribute.Value;

                // An EnumMember value is accepted on read in addition to the member name;
                // comparison ignores case.
                fromValueMap.Add((enumMemberValue, StringComparer.OrdinalIgnoreCase.GetHashCode(enumMemberValue), enumValue));
                // When present, the EnumMember text is what gets written.
                toValueMap.Add((
                    (int)enumValue!,
                    enumMemberValue
                ));
            }
            else
            {
                toValueMap.Add((
                    (int)enumValue!,
                    defaultValue
                ));
            }

            // The plain member name is always readable, even when EnumMember gives different text.
            fromValueMap.Add((defaultValue, StringComparer.OrdinalIgnoreCase.GetHashCode(defaultValue), enumValue));
        }

        var serializationData = new SerializationData(enumType)
        {
            FromValueMap = fromValueMap.ToArray(),
            ToValueMap = toValueMap.ToArray(),
        };

        serializationData.BuildSerializationData();

        // Cached only after the build finishes, so a failed build is retried on the next call.
        _mapping[enumType] = serializationData;

        return serializationData;
    }

    /// <summary>
    /// Returns the first entry with a matching number, so aliases with the same value all write the
    /// first member's text.
    /// </summary>
    private static string ToValue(SerializationData serializationData, object obj)
    {
        var value = (int)obj;

        foreach (var (index, item) in serializationData.ToValueMap)
        {
            if (index == value) return item;
        }

        // Values that are not defined members, such as combined flags, throw instead of being
        // written as numbers.
        throw new InvalidDataException($"Enum value is not found: {obj}");
    }

    private static object FromValue(SerializationData serializationData, string value)
    {
        // Hash and comparison both ignore case, so "Active" and "ACTIVE" match the same entry.
        var valueHashcode = StringComparer.OrdinalIgnoreCase.GetHashCode(value);
        var items = serializationData.FromValueMap;

        // It's faster to iterate to get equality by hashcode and then as second verification check equality as string.
        // Since enums are small arrays in general it is not an issue.
        // Using dictionaries are slower than iterating on small arrays.
        foreach (var (serviceValue, serializationValue, enumItem) in items)
        {
            // The hash check is a cheap pre-filter; equal hashes still need the string comparison.
            if (serializationValue == valueHashcode && serviceValue.Equals(value, StringComparison.OrdinalIgnoreCase))
            {
                return enumItem;
            }
        }

        return null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static bool IsNullableType(Type t)
    {
        return t.IsGenericType &&
               t.GetGenericTypeDefinition() == typeof(Nullable<>);
    }

    /// <summary>
    /// Lookup tables for one enum type, filled by InitializeMap before it calls
    /// BuildSerializationData.
    /// </summary>
    private class SerializationData
    {
        public (int, string)[] ToValueMap;
        public (string, int, object)[] FromValueMap;

        public SerializationData(Type enumType)
        {
            EnumType = enumType;
        }

        internal Type EnumType { get; }

        public (int, object)[] Values { get; private set; }

        /// <summary>
        /// Stays null when the enum defines no member named Unknown in any case.
        /// </summary>
        public object UnknownValue { get; private set; }

        internal void BuildSerializationData()
        {
            BuildUnknownValue();
            BuildIntMapping();
        }

        internal void BuildUnknownValue()
        {
            var names = Enum.GetNames(EnumType);
            // The first name matching "Unknown", ignoring case, wins.
            foreach (var name in names)
            {
                if (StringExtensions.EqualsIgnoringCase("Unknown", name))
                {
                    UnknownValue = Enum.Parse(EnumType, name);
                    return;
                }
            }
        }

        private void BuildIntMapping()
        {
            // This cast throws for enums whose underlying type is not int.
            var enums = (int[])Enum.GetValues(EnumType);
            var values = new List<(int, object)>();

            foreach (var enumItem in enums)
            {
                values.Add((enumItem, Enum.ToObject(EnumType, enumItem)));
            }

            Values = values.ToArray();
        }
    }
}
