/*
 * Answers whether the user is logged in, may connect (async), has never subscribed, and what their
 * email is.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.AutoConnect
{
    public interface IConnectionPermissionChecker
    {
        bool IsUserLoggedIn();
        Task<bool> IsUserAllowedToConnect();
        bool IsNeverSubscribedUser();
        string GetUsersEmail();
    }
}
