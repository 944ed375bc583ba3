/*
 * Keeps the Meshnet machine UUID as a single machine-encrypted string in a file under the program
 * data folder. Reads and writes share a private lock, so within one instance a read cannot run
 * while a write is in progress. Deletion runs outside that lock. A missing file reads as null, and
 * file errors are rethrown as LorbeRelServiceException.
 */
using System;
using System.IO;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Interfaces.FileInteraction;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Resources.Properties;
using LorbeRel.Service.Contracts.Exceptions;
using LorbeRel.Shared;

namespace LorbeRel.Service.Settings.Storage.Meshnet;

public class MeshnetMachineUuidStorage : IMeshnetUuidStorage
{
    private readonly string _location;
    private readonly ILogger _memoryLogger;
    private readonly ILogger _fileLogger;
    /// <summary>
    /// Serializes GetMachineUuid and Save against each other within one instance.
    /// </summary>
    private readonly object _lock = new();

    public MeshnetMachineUuidStorage(IDirectoryPathProvider pathProvider, ILoggerFactory loggerFactory)
    {
        _location = Path.Combine(pathProvider.GetProgramDataPath(), "Meshnet", "meshnetIdentifier.config");
        _memoryLogger = loggerFactory.CreateLogger("MemoryLogger");
        _fileLogger = loggerFactory.CreateLogger<MeshnetMachineUuidStorage>();
    }

    public string? GetMachineUuid()
    {
        lock (_lock)
        {
            try
            {
                if (!File.Exists(_location))
                {
                    _memoryLogger.LogInformation("Failed to get machine UUID. Provided location does not exists.");
                    _fileLogger.LogInformation("Failed to get machine UUID. Provided location does not exists.");
                    return null;
                }

                var content = File.ReadAllText(_location);

                // An empty file stays empty, and content that cannot be decrypted also yields an
                // empty string, so empty, like null, carries no usable UUID.
                return MeshnetEncryption.Decrypt(content);
            }
            catch (IOException ex)
            {
                throw new LorbeRelServiceException(
                    string.Format(LorbeRel.Resources.Properties.Exceptions.FailedToReadFile, _location),
                    ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new LorbeRelServiceException(
                    string.Format(LorbeRel.Resources.Properties.Exceptions.FailedToReadFile, _location),
                    ex);
            }
        }
    }

    /// <summary>
    /// Only IOException is wrapped here, so other failures such as denied access propagate as they
    /// are.
    /// </summary>
    public void Save(string key)
    {
        lock (_lock)
        {
            try
            {
                _memoryLogger.LogInformation("Saving meshnet machine UUID");
                _fileLogger.LogInformation("Saving meshnet machine UUID");
                FileUtils.CreateFolderIfNonExisting(_location, _fileLogger);
                // A null key, or a key that fails to encrypt, is written as an empty file.
                File.WriteAllText(_location, MeshnetEncryption.Encrypt(key));
                return;
            }
            catch (IOException ex)
            {
                throw new LorbeRelServiceException("Unable to save meshnet machine UUID", ex);
            }
        }
    }

    /// <summary>
    /// Not taken under the lock, unlike reads and writes. Any failure is wrapped with the original
    /// exception kept as inner exception.
    /// </summary>
    public void DeleteUuid()
    {
        try
        {
            FileUtils.DeleteFileSafe(_location);
        }
        catch (Exception ex)
        {
            throw new LorbeRelServiceException("Failed to delete Meshnet UUID", ex);
        }
    }
}
