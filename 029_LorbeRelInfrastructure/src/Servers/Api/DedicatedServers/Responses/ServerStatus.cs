/*
 * Maps dedicated server lifecycle states to lowercase wire strings through EnumMember, which
 * serializers that honor that attribute use instead of the member names.
 */
using System.Runtime.Serialization;

namespace LorbeRel.Infrastructure.Servers.Api.DedicatedServers.Responses;

public enum ServerStatus
{
    /// <summary>
    /// Unknown has no EnumMember value and is zero, so default(ServerStatus) and any unset field
    /// read as Unknown.
    /// </summary>
    Unknown = 0,
    [EnumMember(Value = "new")]
    New = 1,
    [EnumMember(Value = "pending_provisioning")]
    PendingProvisioning = 2,
    [EnumMember(Value = "provisioning")]
    Provisioning = 3,
    [EnumMember(Value = "configuring")]
    Configuring = 4,
    [EnumMember(Value = "running")]
    Running = 5,
    [EnumMember(Value = "stopping")]
    Stopping = 6,
    [EnumMember(Value = "stopped")]
    Stopped = 7,
}
