using System.Security.Cryptography;
using System.Text;
using FeatureConfig;
using FeatureConfig.Abstractions;
using FeatureConfig.Abstractions.Contracts;
using FeatureConfig.Core.Model;
using LorbeRel.Core.Common;
using LorbeRelFeatureConfig = LorbeRel.FeatureConfig.LorbeRelFeatureConfig;

namespace LorbeRel.Tests.Application;

public class FeatureConfigFacadeTests
{
    private sealed class ConfigFile : IFileProvider
    {
        private readonly Dictionary<string, string> _content = new();

        public ConfigFile(string name, string json)
        {
            _content[$"{name}.json"] = json;
            _content[$"{name}.sha1"] = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(json)));
        }

        public Task<FileDownloadResult> GetAsync(string fileName, CancellationToken ct)
            => Task.FromResult(new FileDownloadResult(_content[fileName], DateTimeOffset.UtcNow));
    }

    [Fact]
    public async Task AnswersAFlagFromTheConfigFileAndTheDefaultForAnUnknownOne()
    {
        var file = new ConfigFile("App", $$"""{"Version":1,"Configs":[{"Feature":"{{FeatureConfigConsts.ServiceRestartCheckEnabled}}","Type":"bool","Settings":[{"Value":true,"Weight":1}]}]}""");
        var config = new FeatureConfigFactoryBuilder()
            .WithFileProvider(file)
            .WithAppEnvironment("default", new Version(1, 0))
            .WithFileBackedCache(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()))
            .WithConfigSettings(new ConfigSettings { RefreshTimeSpan = TimeSpan.FromHours(1) })
            .Build()
            .Create("App");
        await config.Synchronize();
        var facade = new LorbeRelFeatureConfig(config);

        Assert.True(await facade.IsRestartFlowAllowed());
        Assert.True(await facade.GetFeatureConfigBoolValue("unknown", default, true));
        Assert.False(await facade.GetFeatureConfigBoolValue("unknown"));
    }
}
