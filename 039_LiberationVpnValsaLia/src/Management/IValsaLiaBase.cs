/*
 * Declares a holder of one native handle: it creates the handle from an adapter name and three
 * callback pointers, reads the adapter LUID, checks the DLLs and turns off two modes.
 */
using System;

namespace Liberation.Vpn.ValsaLia.Management {
  public interface IValsaLiaBase {
    int ValsaLiaHandle { get; set; }
    bool MeshnetRunning { get; set; }
    bool ValsaLiaRunning { get; set; }
    int CreateHandle( string adapterName, IntPtr statusCallback, IntPtr loggerCallback, IntPtr endpointsCallback );
    ulong GetLUID();
    void CheckIfValsaLiaDllsExist();
    void TurnOffMeshnet( int disableResponse );
    void TurnOffValsaLia( int disableResponse );
  }
}
