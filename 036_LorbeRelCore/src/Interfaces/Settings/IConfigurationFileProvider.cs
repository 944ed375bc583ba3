/*
 * Gives the path of the user configuration file and reports whether the current configuration is
 * valid.
 */
namespace LorbeRel.Core.Interfaces.Settings;

public interface IConfigurationFileProvider
{
    string GetUserConfigurationFilePath();

    bool IsCurrentConfigValid();
}
