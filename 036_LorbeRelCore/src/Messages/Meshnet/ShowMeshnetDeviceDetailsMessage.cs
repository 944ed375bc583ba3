/*
 * Requests that the details view for one Meshnet device be shown, carrying that device.
 */
using LorbeRel.Core.Models.Meshnet;

namespace LorbeRel.Core.Messages.Meshnet
{
    public struct ShowMeshnetDeviceDetailsMessage
    {
        public ShowMeshnetDeviceDetailsMessage(MeshnetDevice device)
        {
            Device = device;
        }

        public MeshnetDevice Device { get; }
    }
}
