/*
 * Exposes received and sent Meshnet invitations through two get-only array properties.
 */
using LorbeRel.Core.Models.Meshnet;

namespace LorbeRel.Application.UIServices.Meshnet.LinkedDevices;

public interface ILinkedDevicesService
{
    MeshnetInvitation[] ReceivedInvites { get; }
    MeshnetInvitation[] SentInvites { get; }
}
