using System.Threading.Tasks;
using LorbeRel.Core.Models.Authentication.Contracts;
using LorbeRel.Core.Models.Functional;

namespace LorbeRel.Core.Interfaces.Referrals;

/// <summary>
/// The signed-in user's refer-a-friend link, or why it could not be fetched.
/// </summary>
public interface IReferralInfoProvider
{
    Task<Result<ReferAFriendUrl>> GetReferAFriendUrl();
}
