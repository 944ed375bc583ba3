/*
 * Record UI event with a reason; ActionUrl defaults to an empty string when omitted.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Expiration;

public sealed record CreditCardInfoUpdated(CreditCardInfoType Reason, string ActionUrl = "")
    : IUiEvent;
