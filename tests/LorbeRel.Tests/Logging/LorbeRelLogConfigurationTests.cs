/*
 * Configures NLog through the app's logging setup to write to a file in a temporary folder and
 * logs one info line. It checks the level and that the class name comes just before the message.
 * The collection keeps this test from running alongside other tests that change the process-wide
 * NLog configuration.
 */
using LorbeRel.Logging;
using LorbeRel.Logging.NLog;

namespace LorbeRel.Tests.Logging;

[Collection("NLog configuration")]
public class LorbeRelLogConfigurationTests
{
    [Fact]
    public void Configure_WritesAppLogLineToFile()
    {
        var dir = Directory.CreateTempSubdirectory();
        var path = Path.Combine(dir.FullName, "app.nwl");
        LorbeRelLogConfiguration.Configure(path);

        LogProvider.GetCurrentClassLogger().Info("app started");
        NLog.LogManager.Flush();
        // The flush puts the line on disk. Clearing the configuration then releases the file so it
        // can be read and its folder deleted, and leaves no target behind for the next test.
        NLog.LogManager.Configuration = null;

        var line = File.ReadAllText(path);
        Assert.Contains("INFO", line);
        Assert.Contains($"{nameof(LorbeRelLogConfigurationTests)} app started", line);
        dir.Delete(true);
    }
}
