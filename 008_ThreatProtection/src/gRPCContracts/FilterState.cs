/*
 * Declares the filter state as a Protocol Buffers enum, with warnings for missing docs, obsolete
 * use, CLS rules and lowercase names turned off.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace gRPCContracts {

  #region Enums
  public enum FilterState {
    /// <summary>
    /// Zero is what an unset field decodes to, so None stands for no state chosen.
    /// </summary>
    [pbr::OriginalName("None")] None = 0,
    [pbr::OriginalName("Blocked")] Blocked = 1,
    [pbr::OriginalName("Allowed")] Allowed = 2,
  }

  #endregion

}

#endregion Designer generated code
