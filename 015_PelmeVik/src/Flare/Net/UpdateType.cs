namespace PelmeVik.Flare.Net
{
    /// <summary>
    /// Type of update which better defines its consequences. 
    /// This should direct the appropriate user flow when an update is available and one should be notified.
    /// </summary>
    public enum UpdateType
    {
        /// <summary>
        /// No update is available.
        /// </summary>
        None,

        /// <summary>
        /// A typical update is available.
        /// </summary>
        Normal,

        /// <summary>
        /// An update that should force the user's interaction and should not allow not to install it.
        /// </summary>
        Required
    }
}
