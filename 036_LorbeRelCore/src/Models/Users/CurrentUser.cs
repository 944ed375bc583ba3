using System.Security;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.UserSession;
using LorbeRel.Core.Models.Authentication;

namespace LorbeRel.Core.Models.Users
{
    /// <summary>
    /// Holds the user the app currently works for. It takes each changed user before any other
    /// listener; until the first change it holds a user without an account or subscriptions.
    /// </summary>
    public class CurrentUser : IListenUserChanged
    {
        private volatile User _user = new(0, new Credentials("unknown", new SecureString()), string.Empty);

        public User User() => _user;

        public int OnUserChangedUpdatePriority => int.MaxValue;

        public Task OnUserChangedAsync(User user)
        {
            _user = user;
            return Task.CompletedTask;
        }
    }
}
