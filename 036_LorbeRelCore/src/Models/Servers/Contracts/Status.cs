/*
 * Server status read from the online and offline wire strings; Unknown has no wire string and is
 * the zero default.
 */
using System.Runtime.Serialization;

namespace LorbeRel.Core.Models.Servers.Contracts;

public enum Status
{
    Unknown,

    [EnumMember(Value = "online")]
    Online,

    [EnumMember(Value = "offline")]
    Offline
}
