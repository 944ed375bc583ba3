namespace BrareVan.Infrastructure.Settings.Configuration;

/// <summary>
/// The section of a store a settings view is scoped to; an empty prefix is the store's root.
/// </summary>
public readonly record struct SettingsPrefix(string Value)
{
    public override string ToString() => Value;
}
