/*
 * Value-type event with no members, named for showing the pending invitations block.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.Meshnet;

public record struct ShowPendingInvitationsBlock : IBaseEvent
{

}
