/*
 * Hands out a meshnet key pair tied to a user id. It reuses the pair held in storage when its
 * stored user id matches, and otherwise generates a fresh pair through the connection manager. A
 * fresh pair is saved with the requesting user id, so asking for a different user overwrites the
 * stored keys. Every step is logged to both a class-named logger and a logger named MemoryLogger.
 */
using Liberation.Vpn.Meshnet;
using Liberation.Vpn.Meshnet.Models;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using System;
using System.Threading.Tasks;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Models;

namespace LorbeRel.Service.Meshnet
{
    public class MeshnetKeyProvider : IMeshnetKeyProvider
    {
        private readonly IMeshnetKeysStorage _storage;
        private readonly IMeshnetConnectionManager _connectionManager;
        private readonly ILogger _memoryLogger;
        private readonly ILogger _fileLogger;

        public MeshnetKeyProvider(IMeshnetKeysStorage storage, IMeshnetConnectionManager connectionManager, ILoggerFactory loggerFactory)
        {
            _storage = storage;
            _connectionManager = connectionManager;
            _fileLogger = loggerFactory.CreateLogger<MeshnetKeyProvider>();
            _memoryLogger = loggerFactory.CreateLogger("MemoryLogger");
        }

        public async Task<string> GetPrivateKey(int userId)
        {
            LogInfoLine("Getting privateKey");
            // Each getter reads storage on its own. So calling GetPrivateKey and then GetPublicKey
            // for a user with no valid keys generates once, and the second call finds the saved
            // pair.
            var storedKeys = await _storage.GetKeys();

            if (storedKeys is not null && ValidateKeys(storedKeys, userId))
            {
                LogInfoLine("Returning saved privateKey");
                return storedKeys.PrivateKey;
            }

            var generated = await GenerateKeys(userId);
            return generated.PrivateKey;
        }

        public async Task<string> GetPublicKey(int userId)
        {
            LogInfoLine("Getting publicKey");
            var storedKeys = await _storage.GetKeys();

            if (storedKeys is not null && ValidateKeys(storedKeys, userId))
            {
                LogInfoLine("Returning saved publicKey");
                return storedKeys.PublicKey;
            }

            var generated = await GenerateKeys(userId);
            return generated.PublicKey;
        }

        public async Task<MeshnetKeyPair> GenerateKeys(int userId)
        {
            LogInfoLine("Generating new keys");

            // Only the key strings come from the connection manager; the user id is attached here
            // before saving.
            var generated = await _connectionManager.GenerateKeys();
            var meshnetKeys = new MeshnetKeys
            {
                PrivateKey = generated.PrivateKey,
                PublicKey = generated.PublicKey,
                UserId = userId
            };

            LogInfoLine("Saving new keys");
            // Saved before returning so that later getters and ValidKeysExists see the new pair.
            await _storage.Save(meshnetKeys);

            LogInfoLine("Returning newly generated privateKey");
            return generated;
        }

        public async Task<bool> ValidKeysExists(int userId)
        {
            var storedKeys = await _storage.GetKeys();
            return storedKeys is not null && ValidateKeys(storedKeys, userId);
        }

        private bool ValidateKeys(MeshnetKeys meshnetKeys, int userId)
        {
            // Validity is only a user id match; the key values themselves are not inspected.
            var result = meshnetKeys.UserId.Equals(userId);
            LogInfoLine($"Keys valid: {result}");
            return result;
        }

        public void DeleteKeys()
        {
            LogInfoLine("Deleting meshnet keys");
            // Clears storage only; nothing is regenerated here.
            _storage.DeleteKeys();
        }

        private void LogInfoLine(string message)
        {
            _memoryLogger.LogInformation(message);
            _fileLogger.LogInformation(message);
        }
    }
}
