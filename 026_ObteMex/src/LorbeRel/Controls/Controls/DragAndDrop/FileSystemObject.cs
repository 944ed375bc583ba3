namespace LorbeRel.Controls.Controls.DragAndDrop
{
    /// <summary>
    /// A file or folder dropped on a drop area, by its full path.
    /// </summary>
    public class FileSystemObject
    {
        public string Path { get; set; }

        public FileSystemObjectType Type { get; set; }
    }

    public enum FileSystemObjectType
    {
        File,
        Folder,
    }
}
