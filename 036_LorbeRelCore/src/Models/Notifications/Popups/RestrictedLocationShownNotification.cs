/*
 * An immutable Event that carries only a UserRestriction, set once by the constructor because the
 * property has no setter.
 */
using LorbeRel.Core.Models.Authentication;

namespace LorbeRel.Core.Models.Notifications.Popups
{
    public sealed class RestrictedLocationShownNotification : Event
    {
        public UserRestriction Restriction { get; }

        public RestrictedLocationShownNotification(UserRestriction restriction)
        {
            Restriction = restriction;
        }
    }
}
