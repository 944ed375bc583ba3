namespace Melranex.Logging.Abstractions
{
    /// <summary>
    /// A rule that writes to the file at LogPath; QA builds use the layout with the full callsite.
    /// </summary>
    public class FileLogRule : LogRule
    {
        public string LogPath { get; set; }
        public bool IsQaBuild { get; set; }
    }
}
