/*
 * One meshnet start condition: queries which demand applies, records agreement or refusal, and
 * exposes an integer Priority.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Meshnet.Demander;

namespace LorbeRel.Core.Interfaces.Meshnet.Demander;

public interface IMeshnetStartDemander
{
    Task<MeshnetDemandType> QueryDemandApplies();
    Task<MeshnetDemandType> AgreeWithDemand();
    Task DisagreeWithDemand();
    int Priority { get; }
}
