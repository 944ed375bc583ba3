// Stand-in for the Vanara.PInvoke.FirewallApi package (not served here): only the members the
// project uses. The firewall COM interfaces are bound late through IDispatch by their DispIds.
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.CustomMarshalers;

namespace Vanara.PInvoke
{
    public static class FirewallApi
    {
        public enum NET_FW_RULE_DIRECTION
        {
            NET_FW_RULE_DIR_IN = 1,
            NET_FW_RULE_DIR_OUT = 2,
        }

        public enum NET_FW_ACTION
        {
            NET_FW_ACTION_BLOCK = 0,
            NET_FW_ACTION_ALLOW = 1,
        }

        [ComImport, Guid("98325047-C671-4174-8D81-DEFCD3F03186"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
        public interface INetFwPolicy2
        {
            [DispId(7)]
            INetFwRules Rules { get; }
        }

        [ComImport, Guid("9C4C6277-5027-441E-AFAE-CA1F542DA009"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
        public interface INetFwRules : IEnumerable
        {
            [DispId(2)]
            void Add([MarshalAs(UnmanagedType.Interface)] INetFwRule rule);

            [DispId(3)]
            void Remove([MarshalAs(UnmanagedType.BStr)] string name);

            [DispId(-4)]
            [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef = typeof(EnumeratorToEnumVariantMarshaler))]
            new IEnumerator GetEnumerator();
        }

        [ComImport, Guid("AF230D27-BABA-4E42-ACED-F524F22CFCE2"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
        public interface INetFwRule
        {
            [DispId(1)] string Name { get; set; }
            [DispId(2)] string Description { get; set; }
            [DispId(3)] string ApplicationName { get; set; }
            [DispId(5)] int Protocol { get; set; }
            [DispId(6)] string LocalPorts { get; set; }
            [DispId(7)] string RemotePorts { get; set; }
            [DispId(9)] string RemoteAddresses { get; set; }
            [DispId(11)] NET_FW_RULE_DIRECTION Direction { get; set; }
            [DispId(13)] string InterfaceTypes { get; set; }
            [DispId(14)] bool Enabled { get; set; }
            [DispId(15)] string Grouping { get; set; }
            [DispId(18)] NET_FW_ACTION Action { get; set; }
        }
    }
}
