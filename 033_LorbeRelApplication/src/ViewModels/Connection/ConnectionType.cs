namespace LorbeRel.Application.ViewModels.Connection
{
    /// <summary>
    /// Connection status page type representation.
    /// </summary>
    public enum ConnectionType
    {
        /// <summary>
        /// Explicit values keep these numbers the same if members are reordered.
        /// </summary>
        Unknown = 0,
        Standard = 1,
        Specialty = 2,
        Meshnet = 3,
    }
}
