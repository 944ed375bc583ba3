namespace LorbeRel.Core.Interfaces.FileInteraction;

/// <summary>
/// Some dictionaries may not be accessed with the current user account.
/// Get path name depending on the caller or user's account being used.
/// Example: USER [%AppData%], ADMIN [ProgramData]
/// </summary>
public interface IDirectoryPathProvider
{
    /// <summary>
    /// Returns a path that depends on which account is calling.
    /// </summary>
    string GetProgramDataPath();
    string GetServiceVersionPath();
}
