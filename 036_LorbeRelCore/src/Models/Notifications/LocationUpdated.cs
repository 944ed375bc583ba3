/*
 * Struct IEvent holding city, region and country strings; a default instance has all three null,
 * and the values cannot change after construction.
 */
using System.Diagnostics.CodeAnalysis;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications;

public struct LocationUpdated : IEvent
{
    public LocationUpdated(string city, string region, string country)
    {
        City = city;
        Region = region;
        Country = country;
    }

    public string City { get; }
    public string Region { get; }
    public string Country { get; }
}
