namespace LorbeRel.Core.Interfaces.FileInteraction;

/// <summary>
/// Tells whether a folder is one the maker's own apps were installed in.
/// </summary>
public interface ILorbeRelDirectoryDetector
{
    bool IsMelranexDirectory(string installPath);
}
