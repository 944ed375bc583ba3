/*
 * Exposes whether demand acceptance is in progress and asynchronously checks that all demands, or
 * the multi-user fix, were accepted.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Meshnet.Demander;

public interface IMeshnetDemandResolver
{
    bool UserIsInProcessAcceptingDemands { get; }

    Task<bool> UserAcceptedAllDemands(string analyticFromReference = "");
    Task<bool> MultiUserDemandAgreedToFix();
}
