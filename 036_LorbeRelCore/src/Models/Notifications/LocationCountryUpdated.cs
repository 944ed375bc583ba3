using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications
{
    /// <summary>A Location country has been updated </summary>
    public struct LocationCountryUpdated : IEvent, INotification
    {
        /// <summary>The new country</summary>
        public string Country { get; }

        /// <summary>
        /// Any string is stored as given, including null or empty; the struct's default instance
        /// carries a null Country.
        /// </summary>
        public LocationCountryUpdated(string country)
        {
            Country = country;
        }
    }
}
