/*
 * Carries a single Status for a ServerTechnology.
 */
namespace LorbeRel.Core.Models.Servers.Contracts;

public class ServerTechnologyPivot
{
    public Status Status { get; set; }
}
