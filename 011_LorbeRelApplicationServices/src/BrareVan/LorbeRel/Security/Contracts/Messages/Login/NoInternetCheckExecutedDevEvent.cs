using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

/// <summary>
/// Developer event: after a failed sign-in address fetch, whether internet access was detected.
/// </summary>
public sealed class NoInternetCheckExecutedDevEvent : IEvent
{
    public string OriginalResultType { get; init; } = string.Empty;

    public bool InternetDetected { get; init; }
}
