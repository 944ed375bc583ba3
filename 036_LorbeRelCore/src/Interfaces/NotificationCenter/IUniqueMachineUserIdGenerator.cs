/*
 * Derives an app user id string for the given user.
 */
using LorbeRel.Core.Models.Authentication;

namespace LorbeRel.Core.Interfaces.NotificationCenter
{
    public interface IUniqueMachineUserIdGenerator
    {
        string GetUniqueAppUserId(User user);
    }
}
