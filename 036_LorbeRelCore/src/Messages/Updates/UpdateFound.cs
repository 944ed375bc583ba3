using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.Updates;

/// <summary>
/// A memberless record, so any two instances compare equal by value.
/// </summary>
public record UpdateFound : IBaseEvent;
