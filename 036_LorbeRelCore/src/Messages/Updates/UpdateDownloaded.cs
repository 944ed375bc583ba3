using BrareVan.Communication.InProcess;
using LorbeRel.Core.Interfaces.Updates.Models;

namespace LorbeRel.Core.Messages.Updates;

/// <summary>
/// An update was downloaded. The updater service's notice carries no details; the sandbox fallback
/// adds the update's title, description, the downloaded installer's path and its source.
/// </summary>
public record UpdateDownloaded(string? UpdateTitle = null, string? UpdateDescription = null, string? UpdateFilePath = null,
    UpdateNotificationSource? UpdateNotificationSource = null) : IBaseEvent;
