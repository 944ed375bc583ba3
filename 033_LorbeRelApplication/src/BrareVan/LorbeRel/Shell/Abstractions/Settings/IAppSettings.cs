using System;

namespace BrareVan.LorbeRel.Shell.Abstractions.Settings;

/// <summary>
/// Typed views over the user's settings: T names the settings properties a module reads.
/// </summary>
public interface IAppSettings
{
    T Get<T>();

    void Save<T>(Action<T> modifyAction);
}
