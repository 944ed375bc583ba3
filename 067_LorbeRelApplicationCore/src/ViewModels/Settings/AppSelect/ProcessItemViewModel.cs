namespace LorbeRel.Application.Core.ViewModels.Settings.AppSelect
{
    using System;
    using Caliburn.Micro;
    using LorbeRel.Core.Models.Settings;
    using LorbeRel.Shared;

    /// <summary>
    /// Represents process view model.
    /// </summary>
    public class ProcessItemViewModel : PropertyChangedBase, IEquatable<ProcessItemViewModel>
    {
        private bool _selected;

        /// <summary>
        /// Creates a process item by executable file.
        /// </summary>
        /// <param name="exePath">Path to the executable file.</param>
        /// <returns>Process item.</returns>
        public static ProcessItemViewModel CreateFromExecutable(string exePath)
        {
            // For a browsed file the name, display name and icon all come from the executable
            // path.
            var processName = System.IO.Path.GetFileNameWithoutExtension(exePath);
            return new ProcessItemViewModel(
                name: processName,
                displayName: processName,
                exePath: exePath,
                iconPath: exePath);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessItemViewModel"/> class.
        /// </summary>
        /// <param name="name">Process name.</param>
        /// <param name="displayName">Process display name.</param>
        /// <param name="exePath">Path to the executable file.</param>
        /// <param name="iconPath">Path to the icon (for app-type processes).</param>
        /// <param name="appType">Type of process.</param>
        /// <param name="startupArgs">The process startup arguments.</param>
        public ProcessItemViewModel(
            string name,
            string displayName,
            string exePath,
            string iconPath = null,
            AppType appType = AppType.Application,
            string startupArgs = "")
        {
            Name = name;
            DisplayName = displayName;
            Path = exePath;
            // A blank icon path falls back to the executable, whose embedded icon is used.
            Icon = string.IsNullOrWhiteSpace(iconPath) ? exePath : iconPath;
            StartupArgs = startupArgs;
            AppType = appType;
            // Non-application types add their arguments to DisplayPath, so two entries for one exe
            // with different arguments stay distinct.
            DisplayPath = AppType == AppType.Application
                ? Path
                : Path + " " + StartupArgs;
        }

        /// <summary>
        /// Gets process name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets process display name.
        /// </summary>
        public string DisplayName { get; }

        /// <summary>
        /// Gets path to the executable file.
        /// </summary>
        public string Path { get; }

        /// <summary>
        /// Gets the path and the startup arguments if available.
        /// </summary>
        public string DisplayPath { get; }

        /// <summary>
        /// Gets path to an icon file.
        /// </summary>
        public string Icon { get; }

        /// <summary>
        /// Gets the startup arguments.
        /// </summary>
        public string StartupArgs { get; }

        /// <summary>
        /// Gets type of process.
        /// </summary>
        public AppType AppType { get; }

        /// <summary>
        /// Gets or sets a value indicating whether this process is selected.
        /// </summary>
        public bool Selected
        {
            get => _selected;
            set => Set(ref _selected, value);
        }

        /// <inheritdoc/>
        public bool Equals(ProcessItemViewModel other)
        {
            // Equality compares DisplayPath (path plus arguments), but the hash uses only Path;
            // equal items still get equal hashes because their paths match.
            return other != null && other.DisplayPath.PathEquals(DisplayPath);
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            return Equals(obj as ProcessItemViewModel);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Path.GetPathHashCode is assumed to agree with PathEquals, so that Union and Except
            // in dialog results keep working.
            return Path.GetPathHashCode();
        }
    }
}
