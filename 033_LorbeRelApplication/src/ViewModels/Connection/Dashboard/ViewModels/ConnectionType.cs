namespace LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels
{
    /// <summary>
    /// Connection status page type representation.
    /// </summary>
    public enum ConnectionType
    {
        /// <summary>
        /// Same values as the other connection page type enum.
        /// </summary>
        Unknown = 0,
        Standard = 1,
        Specialty = 2,
        Meshnet = 3
    }
}
