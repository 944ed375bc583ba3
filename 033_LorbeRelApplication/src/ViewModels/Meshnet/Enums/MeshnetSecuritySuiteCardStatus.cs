/*
 * Lists the statuses a Meshnet security suite card can take, Off through On.
 */
namespace LorbeRel.Application.ViewModels.Meshnet.Enums;

public enum MeshnetSecuritySuiteCardStatus
{
    Off,
    ActionNeeded,
    IncomingFile,
    PendingInvitation,
    On
}
