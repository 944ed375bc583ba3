namespace LorbeRel.Tests.Application;

public class SettingsRepositoryTests
{
    /// <summary>
    /// Job 2: the app's settings (029's CachedSettingsRepository over settings-values.json, the
    /// repository 040 registers) are read back by a fresh repository, as after the app restarts.
    /// </summary>
    [Fact]
    public async Task SavedSettingsLoadBackAfterTheAppRestarts()
    {
        var root = Directory.CreateTempSubdirectory("lorberel-settings-").FullName;
        var repository = LoginLogoutTests.StoredRepository(root);
        var saved = repository.Load();
        saved.IsSplitTunnelingEnabled = true;
        saved.InternetKillSwitchInFullMode = true;
        repository.Save(saved);

        var loaded = await LoginLogoutTests.StoredOnceWritten(root, s => s.IsSplitTunnelingEnabled);
        Assert.True(loaded.IsSplitTunnelingEnabled);
        Assert.True(loaded.InternetKillSwitchInFullMode);
    }
}
