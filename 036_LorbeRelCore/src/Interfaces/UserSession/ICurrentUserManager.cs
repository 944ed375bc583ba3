using System.Threading.Tasks;
using LorbeRel.Core.Models.Authentication;

namespace LorbeRel.Core.Interfaces.UserSession
{
    public interface ICurrentUserManager
    {
        Task SetUser(User user);
        /// <summary>
        /// Clears the current user.
        /// </summary>
        Task Clear();

        /// <summary>
        /// The signed-in user's status changed on the server; a user no longer signed in is
        /// ignored.
        /// </summary>
        Task NotifyUserStatusChanged(User user);
    }
}
