/*
 * Immutable struct event carrying an invite email and token; its default value leaves both strings
 * null.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.Meshnet;

public readonly struct ShowMeshnetAcceptInviteModal : IBaseEvent
{
    public string Email { get; }

    public string InviteToken { get; }

    public ShowMeshnetAcceptInviteModal(string email, string inviteToken)
    {
        Email = email;
        InviteToken = inviteToken;
    }
}
