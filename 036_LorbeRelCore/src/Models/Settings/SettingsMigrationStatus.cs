using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Core.Models.Settings;

/// <summary>
/// Whether a settings migration has run: a migration counts as run once its id is recorded in the
/// Migrations table of the settings database it moved the values to.
/// </summary>
public abstract class SettingsMigrationStatus
{
    private readonly string _databasePath;
    private readonly string _migrationId;
    private readonly ILogger _logger;

    protected SettingsMigrationStatus(string databasePath, string migrationId, ILogger logger)
    {
        _databasePath = databasePath;
        _migrationId = migrationId;
        _logger = logger;
    }

    /// <summary>
    /// False when the database, its Migrations table or the record is missing, or the database
    /// cannot be read.
    /// </summary>
    public async Task<bool> HasRun()
    {
        if (!File.Exists(_databasePath))
        {
            return false;
        }

        try
        {
            var connectionString = new SqliteConnectionStringBuilder
            {
                DataSource = _databasePath,
                Mode = SqliteOpenMode.ReadOnly,
            }.ToString();

            await using var connection = new SqliteConnection(connectionString);
            await connection.OpenAsync().ConfigureAwait(false);

            await using var tableExists = connection.CreateCommand();
            tableExists.CommandText = "SELECT count(*) FROM sqlite_master WHERE type = 'table' AND name = $table";
            tableExists.Parameters.AddWithValue("$table", "Migrations");
            if (Convert.ToInt64(await tableExists.ExecuteScalarAsync().ConfigureAwait(false)) == 0)
            {
                return false;
            }

            await using var select = connection.CreateCommand();
            select.CommandText = "SELECT count(*) FROM Migrations WHERE Id = $id";
            select.Parameters.AddWithValue("$id", _migrationId);
            return Convert.ToInt64(await select.ExecuteScalarAsync().ConfigureAwait(false)) > 0;
        }
        catch (SqliteException exception)
        {
            _logger.LogWarning(exception, "Could not read the status of settings migration {MigrationId}", _migrationId);
            return false;
        }
    }

    /// <summary>
    /// Records the migration as run, creating the database and its Migrations table when missing.
    /// </summary>
    public async Task MarkAsRun()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(_databasePath)!);
        await using var connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = _databasePath }.ToString());
        await connection.OpenAsync().ConfigureAwait(false);

        await using var create = connection.CreateCommand();
        create.CommandText = "CREATE TABLE IF NOT EXISTS Migrations (Id TEXT NOT NULL PRIMARY KEY)";
        await create.ExecuteNonQueryAsync().ConfigureAwait(false);

        await using var insert = connection.CreateCommand();
        insert.CommandText = "INSERT OR IGNORE INTO Migrations (Id) VALUES ($id)";
        insert.Parameters.AddWithValue("$id", _migrationId);
        await insert.ExecuteNonQueryAsync().ConfigureAwait(false);
    }
}
