namespace BrareVan.Infrastructure.Settings.Configuration;

/// <summary>
/// Names the store a settings view reads and writes ("local", "service", "meshnet", ...).
/// </summary>
public readonly record struct SettingsKey(string Value)
{
    public static implicit operator SettingsKey(string value) => new(value);

    public override string ToString() => Value;
}
