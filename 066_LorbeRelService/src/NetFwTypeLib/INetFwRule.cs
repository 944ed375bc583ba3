// Stand-in for the firewall type library's rule (embedded interop type, Windows only): only the
// properties the service sets and reads, late bound through IDispatch by their DispIds.
using System.Runtime.InteropServices;

namespace NetFwTypeLib
{
	[ComImport]
	[Guid("AF230D27-BABA-4E42-ACED-F524F22CFCE2")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface INetFwRule
	{
		[DispId(1)] string Name { get; set; }
		[DispId(2)] string Description { get; set; }
		[DispId(3)] string ApplicationName { get; set; }
		[DispId(5)] int Protocol { get; set; }
		[DispId(6)] string LocalPorts { get; set; }
		[DispId(7)] string RemotePorts { get; set; }
		[DispId(9)] string RemoteAddresses { get; set; }
		[DispId(11)] NET_FW_RULE_DIRECTION_ Direction { get; set; }
		[DispId(13)] string InterfaceTypes { get; set; }
		[DispId(14)] bool Enabled { get; set; }
		[DispId(15)] string Grouping { get; set; }
		[DispId(18)] NET_FW_ACTION_ Action { get; set; }
	}
}
