using System.Net;

namespace LorbeRel.Nat.Mapping
{
	public class PacketTargetInterface
	{
		/// <summary>
		/// The main adapter target IP
		/// </summary>
		public IPAddress Ip;
		/// <summary>
		/// The ValsaLia adapter target IP
		/// </summary>
		public IPAddress ValsaLiaIp;
		/// <summary>
		/// The main adapter target IF
		/// </summary>
		public uint NetInterface;
		/// <summary>
		/// The ValsaLia adapter target IF
		/// </summary>
		public uint ValsaLiaDevice;
		/// <summary>
		/// Should we use ValsaLia?
		/// </summary>
		public bool IsVpnOn;

		/// <summary>
		/// Returns the ValsaLia IP while IsVpnOn is set, otherwise the main adapter IP. Either may
		/// be null.
		/// </summary>
		public IPAddress LocalIp => IsVpnOn ? ValsaLiaIp : Ip;

		public override string ToString() => $"Main adapter IP: {Ip}; ValsaLia IP: {ValsaLiaIp}";
	}
}
