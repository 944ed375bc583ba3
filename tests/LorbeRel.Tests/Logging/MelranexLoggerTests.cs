/*
 * Builds an NLog configuration with one file rule at Info level and logs a message whose User
 * placeholder carries the current user name. It checks that the file line shows the level and that
 * the name is replaced by asterisks. It shares the NLog collection with the other logging test,
 * since both swap the global configuration.
 */
using Melranex.Logging;
using Melranex.Logging.Abstractions;

namespace LorbeRel.Tests.Logging;

[Collection("NLog configuration")]
public class MelranexLoggerTests
{
    [Fact]
    public void FileLogRule_WritesAppLogLineToFile_WithUserNameMasked()
    {
        var dir = Directory.CreateTempSubdirectory();
        var path = Path.Combine(dir.FullName, "service.nwl");
        new LogConfigBuilder()
            .AddFileLogRule(new FileLogRule { LogPath = path, LogLevel = LogLevel.Info })
            .Build();

        LogProvider.GetCurrentClassLogger().Info("service started for {User}", Environment.UserName);
        NLog.LogManager.Flush();
        NLog.LogManager.Configuration = null;

        var line = File.ReadAllText(path);
        Assert.Contains("INFO", line);
        // The masked form is four asterisks whatever the length of the name.
        Assert.Contains("service started for ****", line);
        dir.Delete(true);
    }
}
