using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;

namespace LorbeRel.Application.UIServices.Navigation
{
    /// <summary>
    /// Main screen addresses of the file sharing tab: the tab itself, its transfer container (which
    /// opens on the history) and the new transfer screen inside it.
    /// </summary>
    public static class FileSharingUri
    {
        public static readonly NavigationUri Index = new("fileSharing");

        public static readonly NavigationUri History = new("fileSharing/container");

        public static readonly NavigationUri NewTransfer = new("fileSharing/container/NewTransfer");
    }
}
