/*
 * Reads and writes typed values in per-key SQLite databases, using the same row layout the
 * configuration provider loads. Write turns a value into rows through Flatten: scalars go through
 * IsScalar and ToText, and everything else goes through its JSON form. Then, inside one
 * transaction, it creates the Settings table if needed, deletes the value's old row and every row
 * beneath it, and inserts the new rows. Get reads the same key and its descendants through
 * ReadRows and rebuilds the value with the configuration binder. Create hands out views that share
 * the database map and configuration but differ in settings key and prefix.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Configuration;
using BrareVan.Infrastructure.Settings.Configuration;

namespace BrareVan.Infrastructure.Settings.Sqlite;

/// <summary>
/// The settings store over the SQLite databases the configuration reads (SqliteConfigurationExtensions):
/// each settings key names one database, each value is one or more rows of its Settings table whose
/// Key is "prefix:name" (an object's members and a list's items one row each, "prefix:name:member").
/// After a write the configuration is reloaded, so the options bound from it see the new value.
/// </summary>
public sealed class SqliteSettings : ISettings
{
    /// <summary>
    /// The lock is static, so every instance and view in the process queues on this one gate, and
    /// writes to different databases also wait for each other.
    /// </summary>
    private static readonly SemaphoreSlim WriteLock = new(1, 1);

    private readonly IReadOnlyDictionary<string, string> _databases;
    private readonly IConfiguration _configuration;
    private readonly SettingsKey _key;
    private readonly SettingsPrefix _prefix;

    /// <param name="databases">Database file of each settings key ("local", "service", ...).</param>
    /// <param name="configuration">Reloaded after each write when it is a configuration root.</param>
    public SqliteSettings(IReadOnlyDictionary<string, string> databases, IConfiguration configuration)
        : this(databases, configuration, new SettingsKey("local"), new SettingsPrefix(""))
    {
    }

    private SqliteSettings(IReadOnlyDictionary<string, string> databases, IConfiguration configuration, SettingsKey key, SettingsPrefix prefix)
    {
        _databases = databases;
        _configuration = configuration;
        _key = key;
        _prefix = prefix;
    }

    /// <summary>
    /// The new view takes exactly the given key and prefix; nothing of this instance's own key or
    /// prefix carries over.
    /// </summary>
    public ISettings Create(SettingsKey key, SettingsPrefix prefix) => new SqliteSettings(_databases, _configuration, key, prefix);

    public async Task<T> Get<T>(string name)
    {
        var path = FullKey(name);
        var rows = await ReadRows(path).ConfigureAwait(false);
        // Get returns default when the database or table is missing, and also when nothing is
        // stored under the key or beneath it.
        if (rows.Count == 0)
        {
            return default;
        }

        // The rows are read back with the configuration binder, as the options read them.
        var section = new ConfigurationBuilder().AddInMemoryCollection(rows).Build().GetSection(path);
        // Example: a row "Vpn:Port" = "443" with path "Vpn:Port" binds to 443 as an int, and rows
        // "Vpn:Hosts:0" and "Vpn:Hosts:1" bind back as a two-item list.
        return section.Get<T>();
    }

    public async Task Write<T>(string name, T value)
    {
        var path = FullKey(name);
        var rows = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        // Serializing with the runtime type includes the members of a derived type. Because the
        // rows dictionary ignores case, members that differ only in case collapse into one row
        // (the later one wins), so the inserts never hit the NOCASE primary key twice.
        Flatten(path, value is null ? null : JsonSerializer.SerializeToElement(value, value.GetType()), value, rows);

        await WriteLock.WaitAsync().ConfigureAwait(false);
        try
        {
            // The path is resolved inside the try, so an unmapped settings key throws here and
            // still releases the lock through finally.
            var databasePath = DatabasePath();
            Directory.CreateDirectory(Path.GetDirectoryName(databasePath)!);
            await using var connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = databasePath }.ToString());
            await connection.OpenAsync().ConfigureAwait(false);
            // The create, the delete and the inserts share one transaction, and disposing it
            // without a commit rolls back. A failure part-way therefore leaves the old rows in
            // place instead of a half-written value.
            await using var transaction = (SqliteTransaction)await connection.BeginTransactionAsync().ConfigureAwait(false);

            await using (var create = connection.CreateCommand())
            {
                // NOCASE on the primary key makes "Vpn:Port" and "vpn:port" the same row, which
                // matches the case-insensitive lookups on both read paths.
                create.CommandText = "CREATE TABLE IF NOT EXISTS Settings (Key TEXT NOT NULL PRIMARY KEY COLLATE NOCASE, Value TEXT)";
                await create.ExecuteNonQueryAsync().ConfigureAwait(false);
            }

            // The value replaces whatever was stored under its name, members and items included.
            await using (var delete = connection.CreateCommand())
            {
                delete.CommandText = "DELETE FROM Settings WHERE Key = $key COLLATE NOCASE OR Key LIKE $children ESCAPE '\\'";
                delete.Parameters.AddWithValue("$key", path);
                // Example: the path "Vpn:Servers" removes "Vpn:Servers" and "Vpn:Servers:0" but
                // keeps "Vpn:ServersOld", because the child pattern requires a ':' right after the
                // name.
                delete.Parameters.AddWithValue("$children", EscapeLike(path) + ":%");
                await delete.ExecuteNonQueryAsync().ConfigureAwait(false);
            }

            foreach (var row in rows)
            {
                await using var insert = connection.CreateCommand();
                insert.CommandText = "INSERT INTO Settings (Key, Value) VALUES ($key, $value)";
                insert.Parameters.AddWithValue("$key", row.Key);
                // A null value is stored as SQL NULL, which both readers turn back into a null
                // string.
                insert.Parameters.AddWithValue("$value", (object)row.Value ?? DBNull.Value);
                await insert.ExecuteNonQueryAsync().ConfigureAwait(false);
            }

            await transaction.CommitAsync().ConfigureAwait(false);
        }
        finally
        {
            WriteLock.Release();
        }

        (_configuration as IConfigurationRoot)?.Reload();
    }

    /// <summary>
    /// Example: the prefix "Vpn" and the name "Port" give "Vpn:Port"; an empty prefix leaves the
    /// name unchanged.
    /// </summary>
    private string FullKey(string name) => string.IsNullOrEmpty(_prefix.Value) ? name : $"{_prefix.Value}:{name}";

    private string DatabasePath() =>
        _databases.TryGetValue(_key.Value, out var path)
            ? path
            : throw new InvalidOperationException($"No settings database for the \"{_key.Value}\" settings key");

    private async Task<Dictionary<string, string>> ReadRows(string path)
    {
        var rows = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        // An unmapped settings key throws here, so Get fails instead of returning default.
        var databasePath = DatabasePath();
        // A read-only connection cannot create the file, so a database that has never been written
        // is answered with no rows before any connection opens.
        if (!File.Exists(databasePath))
        {
            return rows;
        }

        await using var connection = new SqliteConnection(new SqliteConnectionStringBuilder
        {
            DataSource = databasePath,
            Mode = SqliteOpenMode.ReadOnly,
        }.ToString());
        await connection.OpenAsync().ConfigureAwait(false);

        await using var exists = connection.CreateCommand();
        exists.CommandText = "SELECT count(*) FROM sqlite_master WHERE type = 'table' AND name = 'Settings'";
        if (Convert.ToInt64(await exists.ExecuteScalarAsync().ConfigureAwait(false)) == 0)
        {
            return rows;
        }

        await using var select = connection.CreateCommand();
        // This uses the same key-or-descendants match as the delete in Write, so Get sees exactly
        // the set of rows that the last Write under this path replaced.
        select.CommandText = "SELECT Key, Value FROM Settings WHERE Key = $key COLLATE NOCASE OR Key LIKE $children ESCAPE '\\'";
        select.Parameters.AddWithValue("$key", path);
        select.Parameters.AddWithValue("$children", EscapeLike(path) + ":%");
        await using var reader = await select.ExecuteReaderAsync().ConfigureAwait(false);
        while (await reader.ReadAsync().ConfigureAwait(false))
        {
            rows[reader.GetString(0)] = reader.IsDBNull(1) ? null : reader.GetString(1);
        }

        return rows;
    }

    /// <summary>
    /// A scalar is stored in the invariant text the configuration binder parses back (enums by
    /// name); an object or list as one row per member or item.
    /// </summary>
    private static void Flatten(string path, JsonElement? element, object value, IDictionary<string, string> rows)
    {
        // Only the top-level call carries the object itself; nested members arrive with a null
        // value and are handled through their JSON kind below.
        if (value is not null && IsScalar(value.GetType()))
        {
            rows[path] = ToText(value);
            return;
        }

        // This branch is reached for a null top-level value, which stores a single NULL row under
        // the path.
        if (element is not { } json)
        {
            rows[path] = null;
            return;
        }

        switch (json.ValueKind)
        {
            case JsonValueKind.Object:
                foreach (var property in json.EnumerateObject())
                {
                    Flatten($"{path}:{property.Name}", property.Value, null, rows);
                }
                break;
            case JsonValueKind.Array:
                // Example: the array ["x", "y"] under "Vpn:Hosts" yields "Vpn:Hosts:0" = "x" and
                // "Vpn:Hosts:1" = "y". An empty array or object adds no rows at all, so a later
                // Get returns default.
                var index = 0;
                foreach (var item in json.EnumerateArray())
                {
                    Flatten($"{path}:{index++}", item, null, rows);
                }
                break;
            case JsonValueKind.Null:
            case JsonValueKind.Undefined:
                rows[path] = null;
                break;
            case JsonValueKind.String:
                rows[path] = json.GetString();
                break;
            // Numbers and booleans keep their raw JSON text, such as 3.5 or true, which the binder
            // parses back.
            default:
                rows[path] = json.GetRawText();
                break;
        }
    }

    private static bool IsScalar(Type type)
    {
        // Unwrapping Nullable lets int? and other nullable scalars take the ToText path like their
        // underlying type.
        type = Nullable.GetUnderlyingType(type) ?? type;
        return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
            || type == typeof(DateTime) || type == typeof(DateTimeOffset) || type == typeof(TimeSpan)
            || type == typeof(Guid) || type == typeof(Uri) || type == typeof(Version);
    }

    /// <summary>
    /// Invariant culture keeps a number such as one and a half as "1.5" whatever the machine's
    /// culture, and "O" writes dates in round-trip form. Types matching none of these arms use
    /// their type converter's invariant string.
    /// </summary>
    private static string ToText(object value) => value switch
    {
        string text => text,
        Enum enumValue => enumValue.ToString(),
        DateTime dateTime => dateTime.ToString("O", CultureInfo.InvariantCulture),
        DateTimeOffset dateTimeOffset => dateTimeOffset.ToString("O", CultureInfo.InvariantCulture),
        IFormattable formattable => formattable.ToString(null, CultureInfo.InvariantCulture),
        _ => TypeDescriptor.GetConverter(value.GetType()).ConvertToInvariantString(value),
    };

    /// <summary>
    /// The backslash is escaped first so that the escapes added for '%' and '_' are not doubled.
    /// Example: "a_b" becomes "a\_b", so its child pattern no longer matches "aXb:c".
    /// </summary>
    private static string EscapeLike(string text) => text.Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_");
}
