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
        /// The connection settings tab, reached under "/Main/settings/".
        /// </summary>
        public const string ConnectionTab = "connection";
    }
}
