/*
 * Builds the protobuf file descriptor for the service's .proto file once per process and links its
 * message to the class that implements it. ServiceCapabilitiesResponse.Descriptor reads message
 * type 0 from this descriptor. Reflection and JSON formatting of that message rely on it in turn.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Melranex.Communication.Grpc {

  /// <summary>Holder for reflection information generated from Grpc/UpdaterService.proto</summary>
  public static class UpdaterServiceReflection {
    #region Descriptor
    /// <summary>File descriptor for Grpc/UpdaterService.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned only in the static constructor, which the runtime runs before the first access to
    /// Descriptor, so readers never see it unset.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    static UpdaterServiceReflection() {
      // The Base64 text holds the serialized descriptor of the .proto file and is decoded to bytes
      // here. Any change to it must keep field numbers and names in step with the message class
      // and the property list below.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChlHcnBjL1VwZGF0ZXJTZXJ2aWNlLnByb3RvEg5VcGRhdGVyU2VydmljZRoV",
            "R3JwYy9HcnBjQ29tbW9uLnByb3RvIpUBChtTZXJ2aWNlQ2FwYWJpbGl0aWVz",
            "UmVzcG9uc2USDwoHdmVyc2lvbhgBIAEoCRIZChFpbnRlcmFjdGl2ZVVwZGF0",
            "ZRgCIAEoCBIYChBiYWNrZ3JvdW5kVXBkYXRlGAMgASgIEhQKDHNpbGVudFVw",
            "ZGF0ZRgEIAEoCBIaChJwb3N0cG9uZVRpbGxSZWJvb3QYBSABKAgy3AUKDlVw",
            "ZGF0ZXJTZXJ2aWNlEoABChNFeGNoYW5nZVNlc3Npb25LZXlzEjMubm9yZC5j",
            "b21tdW5pY2F0aW9uLmlwYy5jb21tb24uRUNESFB1YmxpY0tleVJlcXVlc3Qa",
            "NC5ub3JkLmNvbW11bmljYXRpb24uaXBjLmNvbW1vbi5FQ0RIUHVibGljS2V5",
            "UmVzcG9uc2USdQoQR2V0TGF0ZXN0UmVsZWFzZRIvLm5vcmQuY29tbXVuaWNh",
            "dGlvbi5pcGMuY29tbW9uLkVuY3J5cHRlZFJlcXVlc3QaMC5ub3JkLmNvbW11",
            "bmljYXRpb24uaXBjLmNvbW1vbi5FbmNyeXB0ZWRSZXNwb25zZRJwCg9SZWdp",
            "c3RlclByb2R1Y3QSLy5ub3JkLmNvbW11bmljYXRpb24uaXBjLmNvbW1vbi5F",
            "bmNyeXB0ZWRSZXF1ZXN0Giwubm9yZC5jb21tdW5pY2F0aW9uLmlwYy5jb21t",
            "b24uRW1wdHlSZXNwb25zZRJxChBQcm9kdWN0SGVhcnRiZWF0Ei8ubm9yZC5j",
            "b21tdW5pY2F0aW9uLmlwYy5jb21tb24uRW5jcnlwdGVkUmVxdWVzdBosLm5v",
            "cmQuY29tbXVuaWNhdGlvbi5pcGMuY29tbW9uLkVtcHR5UmVzcG9uc2USdwoW",
            "Q2hlY2tGb3JQcm9kdWN0VXBkYXRlcxIvLm5vcmQuY29tbXVuaWNhdGlvbi5p",
            "cGMuY29tbW9uLkVuY3J5cHRlZFJlcXVlc3QaLC5ub3JkLmNvbW11bmljYXRp",
            "b24uaXBjLmNvbW1vbi5FbXB0eVJlc3BvbnNlEnIKFkdldFNlcnZpY2VDYXBh",
            "YmlsaXRpZXMSKy5ub3JkLmNvbW11bmljYXRpb24uaXBjLmNvbW1vbi5FbXB0",
            "eVJlcXVlc3QaKy5VcGRhdGVyU2VydmljZS5TZXJ2aWNlQ2FwYWJpbGl0aWVz",
            "UmVzcG9uc2VCGqoCF05vcmQuQ29tbXVuaWNhdGlvbi5HcnBjUABiBnByb3Rv",
            "Mw=="));
      // Listing the common descriptor as a dependency forces it to be built first, since reading
      // its Descriptor runs its own static constructor. The type info binds the one message to its
      // class, parser and property names in field-number order. The nulls mean no enums,
      // extensions, oneofs or nested types.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::Melranex.Communication.Ipc.Grpc.GrpcCommonReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::Melranex.Communication.Grpc.ServiceCapabilitiesResponse), global::Melranex.Communication.Grpc.ServiceCapabilitiesResponse.Parser, new[]{ "Version", "InteractiveUpdate", "BackgroundUpdate", "SilentUpdate", "PostponeTillReboot" }, null, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
