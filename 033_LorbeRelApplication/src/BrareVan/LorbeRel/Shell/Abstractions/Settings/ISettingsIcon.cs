namespace BrareVan.LorbeRel.Shell.Abstractions.Settings;

/// <summary>
/// The caution mark on the settings icon.
/// </summary>
public interface ISettingsIcon
{
    void Caution();

    void Clear();
}
