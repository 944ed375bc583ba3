/*
 * Holds a help-desk attachment's name, file path and type, all of which can still be changed after
 * construction.
 */
namespace LorbeRel.Core.Models.HelpDesk;

public class Attachment
{
    public Attachment(string name, string path, AttachmentTypes type)
    {
        Name = name;
        Path = path;
        Type = type;
    }

    public string Path { get; set; }

    public string Name { get; set; }

    public AttachmentTypes Type { get; set; }
}
