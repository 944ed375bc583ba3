/*
 * Persists the configuration map as a JSON object in LorbeRel\remote.json under the common
 * application data folder and reads it back. A missing file, a null result or malformed JSON each
 * surface as an IOException.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace LorbeRel.Service.RemoteConfig
{
    public sealed class LocalConfigManager : ILocalConfigManager
    {
        private readonly string _file;
        private readonly JsonSerializer _serializer;

        public LocalConfigManager()
        {
            _file = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    "LorbeRel",
                    "remote.json");

            _serializer = new JsonSerializer();
        }

        public void Write(ConfigResponse entity)
        {
            // File.CreateText does not create folders, so the directory must exist first.
            EnsureDirectoryExists(Path.GetDirectoryName(_file));

            // CreateText replaces any existing file, so each write holds only the latest map.
            using (var sw = File.CreateText(_file))
            {
                // Only the dictionary is written, not the wrapper, which matches what
                // GetLocalConfig deserializes.
                _serializer.Serialize(sw, entity.Configuration);
            }
        }

        public ConfigResponse GetLocalConfig()
        {
            if (!File.Exists(_file))
            {
                throw new IOException("Cache file is not found");
            }

            using (var file = File.OpenText(_file))
            {
                using (var reader = new JsonTextReader(file))
                {
                    try
                    {
                        // A file whose JSON is null yields null here and is reported as empty.
                        var entities = _serializer.Deserialize<Dictionary<string, string>>(reader);

                        if (entities is not null)
                        {
                            return new ConfigResponse { Configuration = entities };
                        }
                        else
                        {
                            throw new IOException("Cache file is empty");
                        }
                    }
                    catch (JsonException ex)
                    {
                        // Malformed JSON is rewrapped with the original exception kept as the
                        // inner exception.
                        throw new IOException("Failed to load entities from cache", ex);
                    }
                }
            }
        }

        private static void EnsureDirectoryExists(string directory)
        {
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
        }
    }
}
