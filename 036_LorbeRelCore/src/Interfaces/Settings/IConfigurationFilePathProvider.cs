/*
 * Declares a single-method contract whose implementations return the user configuration file path
 * as a string.
 */
namespace LorbeRel.Core.Interfaces.Settings
{
    public interface IConfigurationFilePathProvider
    {
        string GetUserConfigurationFilePath();
    }
}
