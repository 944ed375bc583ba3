/*
 * Represents one selectable application in an app selection list. Name, path, icon, startup
 * arguments and type are fixed at construction. Only the Selected flag can change, and it notifies
 * bindings when it does. Two items compare equal when their display paths are equal under path
 * comparison.
 */
using Caliburn.Micro;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.Settings.AppSelect;

public class ProcessItemViewModel : PropertyChangedBase, IEquatable<ProcessItemViewModel>
{
    private bool _selected;

    public ProcessItemViewModel(string name, string displayName, string exePath,
        string? iconPath = null, AppType appType = AppType.Native, string startupArgs = "")
    {
        Name = name;
        DisplayName = displayName;
        Path = exePath;
        // A blank or missing icon path falls back to the executable path.
        Icon = string.IsNullOrWhiteSpace(iconPath) ? exePath : iconPath;
        StartupArgs = startupArgs;
        AppType = appType;
        // Executable-type items show only the path; other types append a space and the startup
        // arguments, so empty arguments leave a trailing space.
        DisplayPath = AppType == AppType.Executable ? Path : Path + " " + StartupArgs;
    }

    public string Name { get; }

    public string DisplayName { get; }

    public string Path { get; }

    public string DisplayPath { get; }

    public string Icon { get; }

    public string StartupArgs { get; }

    public AppType AppType { get; }

    public bool Selected
    {
        get => _selected;
        set
        {
            if (_selected == value)
            {
                return;
            }

            _selected = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Uses the file name without extension as both name and display name, with Native type and no
    /// arguments.
    /// </summary>
    public static ProcessItemViewModel CreateFromExecutable(string exePath)
    {
        var exeName = System.IO.Path.GetFileNameWithoutExtension(exePath);
        return new ProcessItemViewModel(exeName, exeName, exePath);
    }

    /// <summary>
    /// Compares display paths, so the same path with different startup arguments counts as a
    /// different item unless the type is Executable.
    /// </summary>
    public bool Equals(ProcessItemViewModel? other) =>
        other is not null && other.DisplayPath.PathEquals(DisplayPath);

    public override bool Equals(object? obj) =>
        Equals(obj as ProcessItemViewModel);

    public override int GetHashCode() =>
        Path.GetPathHashCode();
}
