/*
 * A device heading for a tree that cannot be collapsed and starts expanded; the parameterless
 * constructor gives it an empty key and name.
 */
namespace LorbeRel.Application.ViewModels.FileSharing.Helpers;

public class DeviceGroup(string key, string name) : ITreeGroup
{
    public DeviceGroup() : this(string.Empty, string.Empty)
    {
    }

    public bool IsExpanded { get; set; } = true;

    public string Key { get; } = key;

    public string Name { get; } = name;

    public bool IsExpandable => false;
}
