namespace LorbeRel.Infrastructure.Windows.WindowsRegistry
{
    /// <summary>
    /// Represents a repository of windows users
    /// </summary>
    public interface IWindowsUserRepository
    {
        /// <summary>
        /// Gets an array of all existing windows users
        /// </summary>
        /// <returns>
        /// An array of all existing windows users SIDs as strings
        /// </returns>
        string[] GetAllWindowsUsersSIDs();
    }
}
