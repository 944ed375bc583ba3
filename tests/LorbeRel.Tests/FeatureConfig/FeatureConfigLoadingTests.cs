/*
 * Checks that a feature config keeps serving its last accepted values when a later download fails
 * validation. An in-memory file provider serves each published JSON together with a SHA-1
 * companion file. The config is synchronized once with a valid file, then again after the file is
 * replaced with one whose setting lacks a Value.
 */
using System.Security.Cryptography;
using System.Text;
using FeatureConfig;
using FeatureConfig.Abstractions;
using FeatureConfig.Abstractions.Contracts;
using FeatureConfig.Core.Model;

namespace LorbeRel.Tests.FeatureConfig;

public class FeatureConfigLoadingTests
{
    private sealed class Files : IFileProvider
    {
        public readonly Dictionary<string, string> Content = new();

        public void Publish(string name, string json)
        {
            Content[$"{name}.json"] = json;
            // The checksum is the uppercase hex SHA-1 of the UTF-8 bytes and is recomputed on
            // every publish. The replacement below therefore passes the checksum and is turned
            // down only for its content.
            Content[$"{name}.sha1"] = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(json)));
        }

        /// <summary>
        /// Asking for an unpublished name throws KeyNotFoundException from the dictionary indexer.
        /// The time stamp is always the current UTC time.
        /// </summary>
        public Task<FileDownloadResult> GetAsync(string fileName, CancellationToken ct)
            => Task.FromResult(new FileDownloadResult(Content[fileName], DateTimeOffset.UtcNow));
    }

    [Fact]
    public async Task KeepsTheLastValidConfigWhenTheNewOneIsInvalid()
    {
        var files = new Files();
        files.Publish("Service", """{"Version":1,"Configs":[{"Feature":"meshnet","Type":"bool","Settings":[{"Value":true,"Weight":1}]}]}""");
        var config = new FeatureConfigFactoryBuilder()
            .WithFileProvider(files)
            .WithAppEnvironment("default", new Version(1, 0))
            .WithFileBackedCache(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()))
            .WithConfigSettings(new ConfigSettings { RefreshTimeSpan = TimeSpan.FromHours(1) })
            .Build()
            .Create("Service");

        await config.Synchronize();
        Assert.True(await config.GetValue("meshnet", default, false));

        // This setting has no Value, which the validator rejects as mandatory, so the synchronize
        // below must leave the earlier true in place.
        files.Publish("Service", """{"Version":1,"Configs":[{"Feature":"meshnet","Type":"bool","Settings":[{"Weight":1}]}]}""");
        await config.Synchronize();
        Assert.True(await config.GetValue("meshnet", default, false));
    }
}
