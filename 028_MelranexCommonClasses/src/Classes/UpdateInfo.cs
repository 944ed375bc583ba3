using System;

namespace Melranex.Common.Classes
{
    /// <summary>
    /// An update as the host application sees it: version, installer path or URL, title and
    /// description.
    /// </summary>
    [Serializable]
    public class UpdateInfo
    {
        public UpdateInfo(Version version, string path, string title, string description)
        {
            Version = version;
            Path = path;
            Title = title;
            Description = description;
        }

        public Version Version { get; }
        public string Path { get; }
        public string Title { get; }
        public string Description { get; }
    }
}
