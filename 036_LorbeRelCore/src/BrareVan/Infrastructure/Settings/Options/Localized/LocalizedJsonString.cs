using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text.Json;

namespace BrareVan.Infrastructure.Settings.Options.Localized;

/// <summary>
/// A configured text that is either one plain value or a JSON object mapping culture names
/// ("en-US", or a bare language such as "de") to values.
/// </summary>
[TypeConverter(typeof(LocalizedJsonStringConverter))]
public class LocalizedJsonString
{
    private readonly string _raw;
    private readonly Dictionary<string, string> _values;

    public LocalizedJsonString(string raw)
    {
        _raw = raw;
        _values = Parse(raw);
    }

    /// <summary>
    /// The value for the current UI culture.
    /// </summary>
    public string GetCurrent() => GetValue(CultureInfo.CurrentUICulture.Name);

    /// <summary>
    /// A plain value is returned for every language. From a map: the entry for the full culture
    /// name, then for its language alone; null when neither is there.
    /// </summary>
    public string GetValue(string language)
    {
        if (_values == null)
        {
            return string.IsNullOrWhiteSpace(_raw) ? null : _raw;
        }

        if (string.IsNullOrEmpty(language))
        {
            return null;
        }

        if (_values.TryGetValue(language, out var value))
        {
            return value;
        }

        var separator = language.IndexOf('-');
        return separator > 0 && _values.TryGetValue(language.Substring(0, separator), out value) ? value : null;
    }

    public override string ToString() => _raw;

    private static Dictionary<string, string> Parse(string raw)
    {
        if (string.IsNullOrWhiteSpace(raw) || !raw.TrimStart().StartsWith("{", StringComparison.Ordinal))
        {
            return null;
        }

        try
        {
            var values = JsonSerializer.Deserialize<Dictionary<string, string>>(raw);
            return values == null ? null : new Dictionary<string, string>(values, StringComparer.OrdinalIgnoreCase);
        }
        catch (JsonException)
        {
            return null;
        }
    }

    /// <summary>
    /// Lets configuration binding fill a LocalizedJsonString property from its string value.
    /// </summary>
    private sealed class LocalizedJsonStringConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) =>
            sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) =>
            value is string text ? new LocalizedJsonString(text) : base.ConvertFrom(context, culture, value);
    }
}
