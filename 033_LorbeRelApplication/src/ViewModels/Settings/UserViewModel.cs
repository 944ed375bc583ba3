/*
 * Captures display values for the current user once, when built from ICurrentUser: the name, the
 * localized registration date, the latest subscription expiry date and a user type. Missing dates
 * become empty strings, and the values do not change later.
 */
using System.Linq;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.Core.ViewModels.Settings;
using Caliburn.Micro;
using LorbeRel.Core.Models.Users.Contracts;
using UserTypes = LorbeRel.Application.Core.ViewModels.Settings.UserTypes;

namespace LorbeRel.Application.ViewModels.Settings
{
    public class UserViewModel : PropertyChangedBase
    {
        /// <summary>
        /// Leaves every property at its default value.
        /// </summary>
        public UserViewModel()
        { }

        public UserViewModel(ICurrentUser currentUser)
        {
            Username = currentUser.User.Name;
            // An empty string when the user has no registration date.
            RegisterDate = currentUser.User.RegistrationDate?.ToShortDateStringLocalised() ?? string.Empty;
            // Latest expiry across subscriptions other than the LorbeRel service type; Max over
            // nullable dates ignores nulls, and if none remain the result is null and the text is
            // empty.
            ValidDate = currentUser.User.Subscriptions
                .Where(x => x.ServiceType is not ServiceType.LorbeRel)
                .Max(c => c.ExpirationDate)
                ?.ToShortDateStringLocalised() ?? string.Empty;
            // The type is computed once from the subscriptions at construction time.
            UserType = GetUserType(currentUser);
        }

        public string Username { get; }

        public string RegisterDate { get; }

        public string ValidDate { get; }

        public UserTypes UserType { get; }

        private static UserTypes GetUserType(ICurrentUser user)
        {
            // The checks run in order, so an active subscription yields Active even if another
            // subscription is not yet activated. A user who matches neither check is Expired.
            return user switch
            {
                _ when user.HasAnyActiveSubscription() => UserTypes.Active,
                _ when user.IsNotYetActivatedVpnSubscription() => UserTypes.New,
                _ => UserTypes.Expired
            };
        }
    }
}
