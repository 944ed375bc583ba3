/*
 * Update-flow events with matching Raise methods; T carries update details for the events that
 * take it.
 */
namespace LorbeRel.Core.Interfaces.Application;

public interface ISandboxUpdaterCommunicator<T>
{
    event EventHandler<string> UpdateCheckRequested;
    event EventHandler<T> UpdateDownloaded;
    event EventHandler FoundNoUpdates;
    event EventHandler<T> UpdateFound;
    event EventHandler InstalledUpdates;
    event EventHandler UpdateRebootRequested;

    event EventHandler<T> AppShutdownRequested;
    event EventHandler UpdateInstallationCancelled;

    /// <summary>
    /// Takes a channel string, the same type that UpdateCheckRequested carries.
    /// </summary>
    void LookForUpdates(string channelToCheck);

    void RaiseUpdateDownloaded(T args);

    void RaiseFoundNoUpdates();

    void RaiseUpdateFound(T args);

    void RaiseInstalledUpdates();

    /// <summary>
    /// Named RaiseUpdateRebootRequired, while its event is UpdateRebootRequested.
    /// </summary>
    void RaiseUpdateRebootRequired();

    void RaiseAppShutdownRequested(T args);
    
    void RaiseUpdateInstallationCancelled();
}
