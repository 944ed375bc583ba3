namespace Flare.Net
{
    /// <summary>
    /// Defines the kinds of update.
    /// </summary>
    public enum UpdateType
    {
        /// <summary>
        /// No update.
        /// </summary>
        None = 0,

        /// <summary>
        /// Normal update.
        /// </summary>
        Normal = 1,

        /// <summary>
        /// Required update.
        /// </summary>
        Required = 2,

        /// <summary>
        /// Silent update.
        /// </summary>
        Silent = 3
    }
}
