/*
 * Holds two optional callbacks that receive a client's IP address on connect or disconnect.
 */
using System.Net;
using System;

namespace LorbeRel.Nat.Mapping
{
	public class InternalNatEvents
	{
		public Action<IPAddress> OnClientConnected;
		public Action<IPAddress> OnClientDisconnected;
	}
}
