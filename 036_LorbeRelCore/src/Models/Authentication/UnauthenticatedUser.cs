/*
 * A user built only from the credentials someone entered. It reports as logged in and subscribed,
 * but not as authenticated.
 */
namespace LorbeRel.Core.Models.Authentication
{
    public class UnauthenticatedUser : User
    {
        /// <summary>
        /// Passes 0, the credentials, the username and a new Subscription to the base. Null
        /// credentials throw here, before the base runs.
        /// </summary>
        public UnauthenticatedUser(Credentials providedCredentials) : base(0, providedCredentials, providedCredentials.Username, new Subscription())
        {
        }

        public override bool IsSubscriptionActive()
        {
            return true;
        }

        public override bool IsNew()
        {
            return false;
        }

        public override bool IsPasswordExpired()
        {
            return false;
        }

        public override bool IsAuthenticated()
        {
            return false;
        }

        public override bool IsLoggedIn()
        {
            return true;
        }
    }
}
