/*
 * Builds the side-panel list of exit-node items by matching Meshnet devices to exit-node servers
 * on public key. Devices are indexed by PublicKey. Servers are then walked in their own order, and
 * each server whose connect-info key matches a device yields an item combining that device's DNS
 * name, IP, type and online flag with the server. Servers with no matching device are dropped.
 * ToDictionary throws on a duplicate or null device key, and that exception is not caught here.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Models.Meshnet;

namespace LorbeRel.Application.Core.Services.MeshNet
{
    public class MeshnetSidePanelItemsBuilder : IMeshnetSidePanelItemsBuilder
    {
        private readonly IMeshnetServiceDevices _meshnetServiceDevices;
        private readonly IExitNodesServers _servers;

        public MeshnetSidePanelItemsBuilder(
            IMeshnetServiceDevices meshnetServiceDevices,
            IExitNodesServers servers)
        {
            _meshnetServiceDevices = meshnetServiceDevices;
            _servers = servers;
        }

        public async Task<IEnumerable<IMeshnetSidePanelItem>> Get()
        {
            var meshnetDevices = await _meshnetServiceDevices.Devices();
            var allMeshnetDevices = meshnetDevices.ToDictionary(
                device => device.PublicKey);

            var result = new List<IMeshnetSidePanelItem>(allMeshnetDevices.Count);

            var serversArray = (await _servers.Servers()).ToArray();

            foreach (var server in serversArray)
            {
                if (allMeshnetDevices.TryGetValue(
                        server.ServerConnectRelatedInfo.PublicKey,
                        out var exitNodeDevice))
                {
                    result.Add(new MeshnetSidePanelItem(
                        exitNodeDevice.MagicDns,
                        exitNodeDevice.DeviceIp,
                        exitNodeDevice.DeviceType,
                        server,
                        exitNodeDevice.IsOnline));
                }
            }

            return result.ToArray();
        }
    }
}
