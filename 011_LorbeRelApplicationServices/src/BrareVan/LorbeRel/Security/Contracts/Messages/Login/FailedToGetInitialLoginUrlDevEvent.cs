using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

/// <summary>
/// Developer event: the sign-in page address could not be fetched; the result type names the cause.
/// </summary>
public sealed class FailedToGetInitialLoginUrlDevEvent : IEvent
{
    public string ResultType { get; init; } = string.Empty;
}
