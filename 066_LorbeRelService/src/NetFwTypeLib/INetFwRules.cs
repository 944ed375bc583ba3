// Stand-in for the firewall type library's rule collection (embedded interop type, Windows only):
// late bound through IDispatch by its DispIds.
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.CustomMarshalers;

namespace NetFwTypeLib
{
	[ComImport]
	[Guid("9C4C6277-5027-441E-AFAE-CA1F542DA009")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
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
}
