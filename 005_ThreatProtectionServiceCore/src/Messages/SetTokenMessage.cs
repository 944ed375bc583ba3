/*
 * MediatR notification carrying a token, which may be null, to its handlers.
 */
using MediatR;

namespace ThreatProtectionService.Core.Messages;

public class SetTokenMessage : INotification
{
    public string? Token { get; set; }
}
