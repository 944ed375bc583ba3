/*
 * Message naming the meshnet device to delete; the device is set once by the constructor.
 */
using LorbeRel.Core.Models.Meshnet;

namespace LorbeRel.Application.Core.Messages.Meshnet
{
    public struct MeshnetDeleteDeviceMessage
    {
        public MeshnetDevice MeshnetDevice { get; }

        public MeshnetDeleteDeviceMessage(MeshnetDevice meshnetDevice)
        {
            MeshnetDevice = meshnetDevice;
        }
    }
}
