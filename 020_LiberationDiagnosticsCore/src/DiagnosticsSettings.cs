/*
 * Mutable settings bag that carries no logic of its own.
 */
namespace Liberation.Diagnostics.Core
{
    public class DiagnosticsSettings
    {
        /// <summary>
        /// Defaults to an empty array rather than null, so it can be iterated unset.
        /// </summary>
        public string[] FoldersPaths { get; set; } = new string[0];
        public bool IncludeInstalledApps { get; set; }
        public string SettingsBasePath { get; set; }
        public bool EnumerateSubFolders { get; set; }
    }
}
