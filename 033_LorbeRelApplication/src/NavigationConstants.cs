namespace LorbeRel.Application
{
    /// <summary>
    /// Tokens and names used to build and match in-app navigation targets.
    /// </summary>
    public static class NavigationConstants
    {
        public const string MeshnetUrlToken = "meshnet";
        public const string FileSharingUrlToken = "fileSharing";
        public const string FileSharingContainer = "container";
        public const string SupportCenterUrlToken = "supportCenter";
        /// <summary>
        /// The settings tab holding the connection options, as the settings navigator names it.
        /// </summary>
        public const string ConnectionTab = "connection";
    }
}
