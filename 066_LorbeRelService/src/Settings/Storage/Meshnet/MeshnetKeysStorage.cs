/*
 * Persists Meshnet keys in a machine-encrypted text file under the program data folder, one
 * encrypted value per line: private key, public key, then user id. Reading requires exactly three
 * lines and decrypts each one. Saving encrypts each value and joins them with CRLF, and deleting
 * removes the file. Outcomes are logged to both an in-memory logger and a file logger, and
 * failures surface as LorbeRelServiceException.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Interfaces.FileInteraction;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Resources.Properties;
using LorbeRel.Service.Contracts.Exceptions;
using LorbeRel.Shared;

namespace LorbeRel.Service.Settings.Storage.Meshnet;

public class MeshnetKeysStorage : IMeshnetKeysStorage
{
    private readonly string _location;
    private readonly ILogger _memoryLogger;
    private readonly ILogger _fileLogger;

    public MeshnetKeysStorage(IDirectoryPathProvider pathProvider, ILoggerFactory loggerFactory)
    {
        _location = Path.Combine(pathProvider.GetProgramDataPath(), "Meshnet", "meshnetKeys.config");
        _memoryLogger = loggerFactory.CreateLogger("MemoryLogger");
        // The file logger uses the MeshnetMachineUuidStorage category, so its entries appear under
        // that type's name.
        _fileLogger = loggerFactory.CreateLogger<MeshnetMachineUuidStorage>();
    }

    public async Task<MeshnetKeys?> GetKeys()
    {
        try
        {
            if (!File.Exists(_location))
            {
                _memoryLogger.LogInformation("Getting meshnet keys failed. Provided keys location does not exists.");
                _fileLogger.LogInformation("Getting meshnet keys failed. Provided keys location does not exists.");
                return null;
            }

            // Save joins three values with two CRLF breaks, so splitting on '\n' gives exactly
            // three entries. An extra trailing newline or a missing value changes the count, and
            // the read returns null.
            var lines = (await FileUtils.ReadTextAsync(_location)).Split('\n');
            if (lines.Length != 3)
            {
                _memoryLogger.LogInformation("Getting meshnet keys failed. Provided keys are in the wrong format.");
                _fileLogger.LogInformation("Getting meshnet keys failed. Provided keys are in the wrong format.");
                return null;
            }

            // A user id that fails to decrypt or parse becomes -1 instead of failing the read. For
            // example, a failed decryption gives "", TryParse returns false, and UserId is -1.
            var isParsable = int.TryParse(MeshnetEncryption.Decrypt(lines[2]), out var userId);

            return new MeshnetKeys
            {
                PrivateKey = MeshnetEncryption.Decrypt(lines[0])!,
                PublicKey = MeshnetEncryption.Decrypt(lines[1])!,
                UserId = isParsable ? userId : -1
            };
        }
        catch (IOException ex)
        {
            // Only IO and access errors are wrapped with the file path, and other exceptions
            // propagate unchanged.
            throw new LorbeRelServiceException(string.Format(LorbeRel.Resources.Properties.Exceptions.FailedToReadFile, _location), ex);
        }
        catch (UnauthorizedAccessException ex)
        {
            throw new LorbeRelServiceException(string.Format(LorbeRel.Resources.Properties.Exceptions.FailedToReadFile, _location), ex);
        }
    }

    /// <summary>
    /// Any failure is logged to both loggers and replaced by a service exception with a fixed
    /// message and no inner exception.
    /// </summary>
    public async Task Save(MeshnetKeys keys)
    {
        try
        {
            // Creates the Meshnet folder when it does not exist yet, so the write does not fail on
            // a missing directory.
            FileUtils.CreateFolderIfNonExisting(_location, _fileLogger);
            // A value that fails to encrypt becomes an empty line, which keeps the three-line
            // layout that GetKeys requires.
            var keysToSave = MeshnetEncryption.Encrypt(keys.PrivateKey)
                             + "\r\n" + MeshnetEncryption.Encrypt(keys.PublicKey)
                             + "\r\n" + MeshnetEncryption.Encrypt(keys.UserId.ToString());

            await FileUtils.WriteTextAsync(_location, keysToSave);
        }
        catch (Exception ex)
        {
            _memoryLogger.LogError(ex, "Saving meshnet keys failed");
            _fileLogger.LogError(ex, "Saving meshnet keys failed");
            throw new LorbeRelServiceException("Meshnet keys not saved properly");
        }
    }

    /// <summary>
    /// Failures are logged to both loggers and rethrown with the original message text only.
    /// </summary>
    public void DeleteKeys()
    {
        try
        {
            FileUtils.DeleteFileSafe(_location);
        }
        catch (Exception ex)
        {
            _memoryLogger.LogError(ex, "Deleting meshnet keys failed");
            _fileLogger.LogError(ex, "Deleting meshnet keys failed");
            throw new LorbeRelServiceException($"Failed to delete Meshnet keys: {ex.Message}");
        }
    }
}
