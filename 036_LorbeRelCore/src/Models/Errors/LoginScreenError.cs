using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Models.Errors;

/// <summary>
/// Carries no data. Subscribers react to the event type alone.
/// </summary>
public sealed class LoginScreenError : IBaseEvent
{}
