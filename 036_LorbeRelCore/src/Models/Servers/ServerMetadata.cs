/*
 * Name and value string pair attached to server technologies.
 */
namespace LorbeRel.Core.Models.Servers;

public class ServerMetadata
{
    public string Name { get; set; }

    public string Value { get; set; }
}
