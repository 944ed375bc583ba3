/*
 * Builds the Meshnet side panel list by pairing each exit-node server with the Meshnet device that
 * has the same public key. Servers without a matching device are left out, and the items keep the
 * servers' order.
 */
using System.Collections.Generic;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Shared;
using System;
using System.Linq;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts;
using LorbeRel.Core.Autofac;
using LorbeRel.Core.Extensions;

namespace LorbeRel.Application.UIServices.Meshnet;

[RegisterService(global::LorbeRel.Core.Autofac.Lifetime.Singleton)]
public class MeshnetSidePanelItemsBuilder : IMeshnetSidePanelItemsBuilder
{
	private readonly IMeshnetServiceDevices _meshnetServiceDevices;
	private readonly IExitNodesServers _servers;

	public MeshnetSidePanelItemsBuilder(IMeshnetServiceDevices meshnetServiceDevices, IExitNodesServers servers)
	{
		_meshnetServiceDevices = meshnetServiceDevices;
		_servers = servers;
	}

	public async Task<IEnumerable<IMeshnetSidePanelItem>> Get()
	{
		var mobileDevices = await _meshnetServiceDevices.Devices();
		// ToDictionary throws if two devices share a public key. The list capacity assumes at most
		// one item per device.
		var allMeshnetDevices = mobileDevices.ToDictionary(device => device.PublicKey);
		var items = new List<IMeshnetSidePanelItem>(allMeshnetDevices.Count);

		var servers = await _servers.Servers();
		foreach (var enabledExitNode in servers.ToArray())
			if (allMeshnetDevices.TryGetValue(
				    enabledExitNode.ServerConnectRelatedInfo.PublicKey,
				    out var device))
			{
				// The one hard-coded false is passed for every item, and a null IsRouting becomes
				// false.
				items.Add(new MeshnetSidePanelItem(device.MagicDns,
					device.DeviceIp,
					device.DeviceType,
					enabledExitNode,
					device.IsOnline,
					device.PeerAllowsTrafficRouting,
					false,
					device.IsRouting ?? false,
					device.Nickname, device.GetDeviceDisplayName()));
			}

		return items.ToArray();
	}
}
