/*
 * Carries the device model for a meshnet traffic-routing connection. Unlike the other message
 * structs, its property has a public setter.
 */
using LorbeRel.Application.ViewModels.Meshnet.Models;

namespace LorbeRel.Application.Core.Messages.Meshnet
{
    public struct MeshnetExecuteTrafficRoutingConnectionMessage
    {
        public MeshnetExecuteTrafficRoutingConnectionMessage(MeshnetDeviceModel meshnetDeviceModel)
        {
            MeshnetDeviceModel = meshnetDeviceModel;
        }

        public MeshnetDeviceModel MeshnetDeviceModel { get; set; }
    }
}
