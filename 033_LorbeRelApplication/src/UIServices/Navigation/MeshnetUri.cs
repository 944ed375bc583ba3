using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;

namespace LorbeRel.Application.UIServices.Navigation
{
    /// <summary>
    /// Main screen address of the Meshnet tab.
    /// </summary>
    public static class MeshnetUri
    {
        public static readonly NavigationUri Index = new("meshnet");
    }
}
