/*
 * Plugs a SQLite file into Microsoft.Extensions.Configuration. AddSqlite registers a source, the
 * configuration builder asks that source for a provider, and the provider's Load copies every
 * Key/Value row of the Settings table into its key-value data. Loading opens the file read-only,
 * so it never creates the file or the table. A missing file or table leaves the data empty. Load
 * runs again on each reload of the configuration root, which is how rows written later become
 * visible to bound options.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Configuration;

namespace BrareVan.Infrastructure.Settings.Sqlite.Extensions;

public static class SqliteConfigurationExtensions
{
    /// <summary>
    /// Adds the settings stored in a SQLite database: each row of its Settings table is one
    /// configuration key (sections separated by ':') and its value. A missing database adds nothing.
    /// </summary>
    public static IConfigurationManager AddSqlite(this IConfigurationManager manager, string databasePath)
    {
        manager.Add(new SqliteConfigurationSource(databasePath));
        return manager;
    }

    private sealed class SqliteConfigurationSource : IConfigurationSource
    {
        private readonly string _databasePath;

        public SqliteConfigurationSource(string databasePath) => _databasePath = databasePath;

        public IConfigurationProvider Build(IConfigurationBuilder builder) => new SqliteConfigurationProvider(_databasePath);
    }

    private sealed class SqliteConfigurationProvider : ConfigurationProvider
    {
        private readonly string _databasePath;

        public SqliteConfigurationProvider(string databasePath) => _databasePath = databasePath;

        public override void Load()
        {
            // The dictionary ignores case, like configuration keys, so rows that differ only in
            // case collapse into the last one read.
            var data = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (File.Exists(_databasePath))
            {
                var connectionString = new SqliteConnectionStringBuilder
                {
                    DataSource = _databasePath,
                    Mode = SqliteOpenMode.ReadOnly,
                }.ToString();

                using var connection = new SqliteConnection(connectionString);
                connection.Open();
                using var exists = connection.CreateCommand();
                exists.CommandText = "SELECT count(*) FROM sqlite_master WHERE type = 'table' AND name = $table";
                exists.Parameters.AddWithValue("$table", "Settings");
                // Checking sqlite_master first keeps a database without a Settings table from
                // failing the select; such a database simply loads as empty.
                if (Convert.ToInt64(exists.ExecuteScalar()) > 0)
                {
                    using var select = connection.CreateCommand();
                    select.CommandText = "SELECT Key, Value FROM Settings";
                    using var reader = select.ExecuteReader();
                    while (reader.Read())
                    {
                        data[reader.GetString(0)] = reader.IsDBNull(1) ? null : reader.GetString(1);
                    }
                }
            }

            // Data is replaced wholesale rather than merged, so keys whose rows were deleted since
            // the previous load disappear on reload.
            Data = data;
        }
    }
}
