/*
 * Defines the gRPC-side enums with explicit wire numbers, and OriginalName keeps each proto member
 * name for Protobuf reflection.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pbr = global::Google.Protobuf.Reflection;
namespace gRPCContracts {

  #region Enums
  /// <summary>
  /// Numbers must stay the same because they are sent on the wire, and an unset proto3 field reads
  /// as Kept, the value 0.
  /// </summary>
  public enum FileAction {
    [pbr::OriginalName("Kept")] Kept = 0,
    [pbr::OriginalName("Deleted")] Deleted = 1,
    [pbr::OriginalName("FailedToDelete")] FailedToDelete = 2,
  }

  public enum FileActivityType {
    [pbr::OriginalName("ScanStarted")] ScanStarted = 0,
    [pbr::OriginalName("ScanCompleted")] ScanCompleted = 1,
    [pbr::OriginalName("MalwareDetected")] MalwareDetected = 2,
    [pbr::OriginalName("FileDeleted")] FileDeleted = 3,
    [pbr::OriginalName("FileDeleteFailed")] FileDeleteFailed = 4,
    [pbr::OriginalName("FileHistoryUpdated")] FileHistoryUpdated = 5,
  }

  #endregion

}

#endregion Designer generated code
