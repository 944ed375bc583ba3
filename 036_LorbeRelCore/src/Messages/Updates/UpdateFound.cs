using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.Updates;

/// <summary>
/// An update was found. The updater service's notice carries no details; the sandbox fallback
/// adds the update's title, description and installer path.
/// </summary>
public record UpdateFound(string? UpdateTitle = null, string? UpdateDescription = null, string? UpdateFilePath = null) : IBaseEvent;
