using System;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Infrastructure.Settings;

/// <summary>
/// Checks the user settings file once, when the container is built (before anything reads the
/// settings). A file that does not parse is restored from its backup (WasRestored); when there is
/// no usable backup both are deleted, so the application starts from defaults
/// (WasFullyCorrupted). Reset clears both flags once they have been reported.
/// </summary>
public class CorruptedSettingsManager : ICorruptedSettingsManager
{
    private readonly ILog _log = LogProvider.GetCurrentClassLogger();
    private bool _wasRestored;
    private bool _wasFullyCorrupted;

    public CorruptedSettingsManager(IConfigurationFileProvider configurationFileProvider, ISettingsBackupManager settingsBackupManager)
    {
        try
        {
            if (configurationFileProvider.IsCurrentConfigValid())
            {
                return;
            }

            var path = configurationFileProvider.GetUserConfigurationFilePath();
            if (settingsBackupManager.Restore(path))
            {
                _wasRestored = true;
            }
            else
            {
                _wasFullyCorrupted = true;
            }
        }
        catch (Exception e)
        {
            _log.ErrorException("Failed to check the user settings file", e);
        }
    }

    public bool WasRestored() => _wasRestored;

    public bool WasFullyCorrupted() => _wasFullyCorrupted;

    public void Reset()
    {
        _wasRestored = false;
        _wasFullyCorrupted = false;
    }
}
