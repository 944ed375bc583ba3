namespace LorbeRel.Core.Messages.Expiration;

using LorbeRel.Core.Interfaces.Messaging;

/// <summary>
/// Event that represents the user closing the credit card expiration warning
/// </summary>
public sealed record CreditCardExpirationWarningClosed() : IUiEvent;
