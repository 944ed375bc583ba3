/*
 * Holds a mutable record of one recent connection: its type, the connect parameters, server names
 * and country and city codes. The parameterless constructor leaves all of these unset.
 */
using System;
using LorbeRel.Core.Models.UiStates;

namespace LorbeRel.Core.Models.RecentsServers;

public class Recent
{
    public Recent() { }

    public UiConnectParameters? UiConnectParameters { get; set; }

    public RecentType Type { get; set; }

    [Obsolete("Legacy field for generalised recent label used in map view")]
    public string? Name { get; set; }

    public string? PrimaryServerName { get; set; }

    public string? SecondaryServerName { get; set; }

    public string? CountryCode { get; set; }

    public string? CityCode { get; set; }
}
