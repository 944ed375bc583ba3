using Autofac;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.FeatureConfig;

namespace LorbeRel.Tests.Application;

[Collection(LorbeRel.Tests.Service.ServiceStartCollection.Name)]
public class FeatureConfigFacadeTests
{
    /// <summary>
    /// The app's feature config (ILorbeRelFeatureConfig over the lorberel-app file, as
    /// FeatureConfigModule registers it) answers a flag from the file kept from the last download
    /// (the CDN is not reached here), and the default for a flag the file doesn't name.
    /// </summary>
    [Fact]
    public async Task AnswersAFlagFromTheConfigFileAndTheDefaultForAnUnknownOne()
    {
        var root = Directory.CreateTempSubdirectory("lorberel-featureconfig-").FullName;
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", root);
        var cache = Directory.CreateDirectory(Path.Combine(root, "LorbeRel", "FeatureConfig")).FullName;
        File.WriteAllText(Path.Combine(cache, "lorberel-app.json"),
            $$"""{"Version":1,"Configs":[{"Feature":"{{FeatureConfigConsts.ServiceRestartCheckEnabled}}","Type":"bool","Settings":[{"Value":true,"Weight":1}]}]}""");
        using var app = ClientContainer.Build();

        var config = app.Resolve<ILorbeRelFeatureConfig>();

        Assert.True(await config.GetFeatureConfigBoolValue(FeatureConfigConsts.ServiceRestartCheckEnabled));
        Assert.True(await config.GetFeatureConfigBoolValue("unknown", default, true));
        Assert.False(await config.GetFeatureConfigBoolValue("unknown"));
    }
}
