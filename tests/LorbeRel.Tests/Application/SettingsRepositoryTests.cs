using AutoMapper;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Infrastructure.Files;
using LorbeRel.Infrastructure.Windows.Affiliates;
using LorbeRel.Infrastructure.Windows.Settings;

namespace LorbeRel.Tests.Application;

public class SettingsRepositoryTests
{
    [Fact]
    public void SavedSettingsLoadBackFromTheStoredFile()
    {
        // user.config goes under LocalApplicationData; here that is a fresh folder
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()));
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
        var mapper = new MapperConfiguration(cfg => cfg.AddProfile(new SettingsProfile())).CreateMapper();
        NetApplicationSettingsRepository Repository(WindowsApp.Properties.Settings settings) => new(
            mapper, settings, new MigrationHelper(), new AffiliatesRepository(),
            new SettingsBackupManager(new FileIO(), new ConfigurationFileProvider()), () => { });

        var saved = Repository(new WindowsApp.Properties.Settings()).Load();
        saved.KillSwitch = true;
        saved.AutoConnect = true;
        saved.CustomDnsHosts = new List<string> { "9.9.9.9", "not-an-ip" };
        Repository(new WindowsApp.Properties.Settings()).Save(saved);

        var loaded = Repository(new WindowsApp.Properties.Settings()).Load();
        Assert.True(loaded.KillSwitch);
        Assert.True(loaded.AutoConnect);
        Assert.Equal(new[] { "9.9.9.9" }, loaded.CustomDnsHosts);
    }
}
