/*
 * Wraps a server's Status. JsonConstructor makes System.Text.Json create it through the
 * parameterless constructor and then set Status.
 */
using System.Text.Json.Serialization;
using LorbeRel.Core.Models.Servers.Version2;

namespace LorbeRel.Core.Models.Servers.Contracts;

public class ServerStatus
{
    public Status Status { get; set; }

    [JsonConstructor]
    public ServerStatus() { }
}
