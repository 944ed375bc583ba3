/*
 * An immutable event that describes an installed update: a success flag plus version, path, title
 * and description strings, all fixed at construction and stored as given, null included.
 */
using BrareVan.Communication.InProcess;
using IBaseEvent = LorbeRel.Core.Interfaces.Messaging.IBaseEvent;

namespace LorbeRel.Core.Models.Updates;

public sealed class UpdateInstalled : IBaseEvent
{
    public bool InstallSuccess { get; }
    public string Version { get; }
    public string Path { get; }
    public string Title { get; }
    public string Description { get; }

    public UpdateInstalled(bool installSuccess, string version, string path, string title, string description)
    {
        InstallSuccess = installSuccess;
        Version = version;
        Path = path;
        Title = title;
        Description = description;
    }
}
