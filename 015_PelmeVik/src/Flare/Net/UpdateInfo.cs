/*
 * Describes the outcome of an update check or download. The factory methods set the flags so that
 * a downloaded update also counts as available, while an unavailable one has type None and empty
 * texts.
 */
using System;

namespace Flare.Net;

public class UpdateInfo
{
    public UpdateInfo(UpdateType type, string title, string description)
    {
        Type = type;
        Title = title;
        Description = description;
    }

    internal static UpdateInfo CreateUnavailableUpdate()
    {
        return new UpdateInfo(UpdateType.None, "", "");
    }

    internal static UpdateInfo CreateDownloadedUpdate(UpdateType type, string title, string description)
    {
        return new UpdateInfo(type, title, description)
        {
            UpdateAvailable = true,
            UpdateDownloaded = true
        };
    }

    internal static UpdateInfo CreateAvailableUpdate(UpdateType type, string title, string description)
    {
        return new UpdateInfo(type, title, description)
        {
            UpdateAvailable = true
        };
    }

    public UpdateType Type { get; }
    /// <summary>
    /// Version and FilePath stay null until a caller sets them, because the factories never set
    /// them.
    /// </summary>
    public Version Version { get; set; }
    public string FilePath { get; set; }
    public string Title { get; }
    public string Description { get; }

    public bool UpdateAvailable { get; set; }
    public bool UpdateDownloaded { get; set; }
}
