/*
 * Declares the Protocol Buffers enums for scan results: a detailed status, a coarser outcome, and
 * the kind of threat found.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace gRPCContracts {

  #region Enums
  public enum ScanStatus {
    /// <summary>
    /// Clean is the zero value, so a status that was never set reads as Clean, not as an error.
    /// </summary>
    [pbr::OriginalName("Clean")] Clean = 0,
    [pbr::OriginalName("QuickScanned")] QuickScanned = 1,
    [pbr::OriginalName("MalwareInfected")] MalwareInfected = 2,
    [pbr::OriginalName("ScanCancelled")] ScanCancelled = 3,
    [pbr::OriginalName("Error")] Error = 4,
    [pbr::OriginalName("NotSupported")] NotSupported = 5,
  }

  public enum ScanOutcome {
    [pbr::OriginalName("UnableToScan")] UnableToScan = 0,
    [pbr::OriginalName("Scanned")] Scanned = 1,
    [pbr::OriginalName("Cancelled")] Cancelled = 2,
  }

  public enum ThreatType {
    /// <summary>
    /// Unknown, not None, is the zero default here, which keeps an unset threat type apart from one
    /// reported as no threat.
    /// </summary>
    [pbr::OriginalName("Unknown")] Unknown = 0,
    [pbr::OriginalName("None")] None = 1,
    [pbr::OriginalName("Malware")] Malware = 2,
  }

  #endregion

}

#endregion Designer generated code
