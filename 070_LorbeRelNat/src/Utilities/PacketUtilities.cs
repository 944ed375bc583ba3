/*
 * Extension helpers that move between WinDivert's parsed packet headers and the NAT's address and
 * port types. They rewrite TCP and UDP ports in place. They also open WinDivert handles for the
 * inbound and forward paths. Opening follows a fixed order: open the handle, check the Win32 last
 * error, apply queue limits, then hand the handle to a listener thread from NatConfiguration.
 */
using System.Threading;
using System;
using System.Collections.Generic;
using System.Net;
using MelranexDivertSharp.MelranexDivert;
using LorbeRel.Nat.Entities;
using LorbeRel.Nat.Mapping;
using static MelranexDivertSharp.MelranexDivert.WinDivert;

namespace LorbeRel.Nat.Utilities
{
	internal static class PacketUtilities
	{
		private static readonly uint _windivertParamQueueLengthMax = 16384;
		private static readonly uint _windivertParamQueueTimeMax = 16000;
		/// <summary>
		/// 4194304 * 8 = 33554432.
		/// </summary>
		private static readonly uint _windivertParamQueueSizeMax = 4194304 * 8; // default of 4M * 8;

		public static string ToAddr(this uint address) => address.ToAddress().ToString();
		public static IPAddress ToAddress(this uint address) => new IPAddress(address);

		/// <summary>
		/// The destination (remote) port becomes the gateway port, and the source endpoint becomes
		/// Out.
		/// </summary>
		public static NatPortKey ToNatPortKey(this IpPortPair natTuple) => new NatPortKey
		{
			GatewayPort = natTuple.Remote.Port,
			Out = natTuple.Local
		};

		/// <summary>
		/// Source fields fill Local and destination fields fill Remote. IPv4Header must be non-null
		/// because it is dereferenced without a check.
		/// </summary>
		public static unsafe IpPortPair GenerateNatTuple(this WinDivertParseResult result)
		{
			var ipPortPair = new IpPortPair();

			ipPortPair.Local.Ip = new IpV4((uint)(*result.IPv4Header).SrcAddr.Address);
			ipPortPair.Remote.Ip = new IpV4((uint)(*result.IPv4Header).DstAddr.Address);

			// Only TCP or UDP supply ports. For other protocols, such as ICMP, the ports keep
			// their default values.
			if (result.TcpHeader != null)
			{
				ipPortPair.Local.Port = Port.New((*result.TcpHeader).SrcPort);
				ipPortPair.Remote.Port = Port.New((*result.TcpHeader).DstPort);
			}
			else if (result.UdpHeader != null)
			{
				ipPortPair.Local.Port = Port.New((*result.UdpHeader).SrcPort);
				ipPortPair.Remote.Port = Port.New((*result.UdpHeader).DstPort);
			}

			return ipPortPair;
		}

		/// <summary>
		/// Runs a linear scan with the type's default equality comparer, and returns false for an
		/// empty array.
		/// </summary>
		public static bool ContainsArray<T>(this T[] items, T value)
		{
			var comparer = EqualityComparer<T>.Default;
			foreach (var item in items)
			{
				if (comparer.Equals(item, value))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// isLocal true rewrites the source port, and false rewrites the destination port. Each of
		/// the TCP and UDP headers that is present is written.
		/// </summary>
		public static unsafe void UpdatePort(WinDivertParseResult result, Port targetPort, bool isLocal)
		{
			if (result.TcpHeader != null)
			{
				if (isLocal)
				{
					(*result.TcpHeader).SrcPort = targetPort.Value;
				}
				else
				{
					(*result.TcpHeader).DstPort = targetPort.Value;
				}
			}

			if (result.UdpHeader != null)
			{
				if (isLocal)
				{
					(*result.UdpHeader).SrcPort = targetPort.Value;
				}
				else
				{
					(*result.UdpHeader).DstPort = targetPort.Value;
				}
			}
		}

		/// <summary>
		/// ICMP is checked first. Otherwise a TCP packet with an IPv4 header returns the header's
		/// protocol byte cast to ProtocolKind. The UDP branch is reached only when there is no IPv4
		/// header.
		/// </summary>
		public static unsafe ProtocolKind ToProtocol(this WinDivertParseResult parseResult)
		{
			if (parseResult.IcmpV4Header != null)
				return ProtocolKind.Icmp;
			if (parseResult.IPv4Header != null)
				return (ProtocolKind)parseResult.IPv4Header->Protocol;
			if (parseResult.UdpHeader != null)
				return ProtocolKind.Udp;
			return ProtocolKind.None;
		}

		internal static (IntPtr device, Thread forwardingThread) DriverNetwork(
			this NatConfiguration natConfiguration,
			WinDivertLayer layer,
			Func<WinDivertParseResult, ProtocolKind, PerProtocolMap, (TargetInterface targetInterface, bool transformed)>
				onPacketTransformer)
		{
			// The "inbound" filter captures only incoming packets, opened at priority 1000 with no
			// flags.
			var device = WinDivertOpen("inbound", layer, 1000, 0);
			// The check must come directly after the open, because it reads the thread's last
			// Win32 error.
			ValidateDriverInitialization();
			SetDeviceDefaults(device);
			var thread = natConfiguration.RunNetworkListener(device, onPacketTransformer);
			return (device, thread);
		}

		internal static (IntPtr device, Thread forwardingThread) DriverForward(
			this NatConfiguration natConfiguration,
			WinDivertLayer layer,
			Func<WinDivertParseResult, ProtocolKind, PerProtocolMap, (TargetInterface targetInterface, bool transformed)>
				onPacketTransformer)
		{
			// The "true" filter matches every packet on the given layer.
			var device = WinDivertOpen("true", layer, 1000, 0);
			ValidateDriverInitialization();
			SetDeviceDefaults(device);
			var thread = natConfiguration.RunForwardNetworkListener(device, onPacketTransformer);
			return (device, thread);
		}

		private static void ValidateDriverInitialization()
		{
			// Codes found in this table throw with their message. Any other nonzero code falls
			// back to the system text.
			WinDivertExceptionHandlerTable.ValidateLastCall(new Dictionary<int, string>
			{
				{0x02, "The driver files WinDivert32.sys or WinDivert64.sys were not found."},
				{0x05, "The calling application does not have Administrator privileges."},
				{0x57, "This indicates an invalid packet filter string, layer, priority, or flags."},
				{0x241, "The WinDivert32.sys or WinDivert64.sys driver does not have a valid digital signature (see the driver signing requirements above)."},
				{0x28E, "An incompatible version of the WinDivert driver is currently loaded."},
				{0x424, "The handle was opened with the WINDIVERT_FLAG_NO_INSTALL flag and the WinDivert driver is not already installed."},
				{0x4FB, "This error occurs for various reasons, including:" +
					"\r\n- the WinDivert driver is blocked by security software; or" +
					"\r\n- you are using a virtualization environment that does not support drivers.\r\n"
				},
				{0x6D9, "This error occurs when the Base Filtering Engine service has been disabled."}
			});
		}

		private static void SetDeviceDefaults(IntPtr device)
		{
			// The queue limits are set before the listener thread starts reading from the device.
			WinDivertSetParam(device, WinDivertParam.QueueLength, _windivertParamQueueLengthMax);
			WinDivertSetParam(device, WinDivertParam.QueueSize, _windivertParamQueueSizeMax);
			WinDivertSetParam(device, WinDivertParam.QueueTime, _windivertParamQueueTimeMax);
		}
	}
}
