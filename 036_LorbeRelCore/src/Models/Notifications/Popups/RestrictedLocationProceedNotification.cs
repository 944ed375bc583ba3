/*
 * An immutable Event that pairs a proceed flag with the UserRestriction it concerns; both values
 * are set once by the constructor and have no setters.
 */
using LorbeRel.Core.Models.Authentication;

namespace LorbeRel.Core.Models.Notifications.Popups
{
    public sealed class RestrictedLocationProceedNotification : Event
    {
        public bool Proceed { get; }

        public UserRestriction Restriction { get; }

        public RestrictedLocationProceedNotification(bool proceed, UserRestriction restriction)
        {
            Proceed = proceed;
            Restriction = restriction;
        }
    }
}
