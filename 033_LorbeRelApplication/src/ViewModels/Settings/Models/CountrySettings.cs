/*
 * Mutable struct carrying a country entry, its city entries and selection flags. Empty returns a
 * new value with only IsEmpty set, so its Cities and Country stay null.
 */
using System.Collections.Generic;

namespace LorbeRel.Application.ViewModels.Settings.Models;

public struct CountrySettings
{
    public static CountrySettings Empty => new() { IsEmpty = true };
    public bool IsEmpty { get; set; }
    public bool ShowCity { get; set; }
    public bool IsPinnedItemCountrySelected { get; set; }
    public bool IsPinnedItemCityIpSelected { get; set; }
    public bool SelectedCityReset { get; set; }
    public List<CityGroupListEntry> Cities { get; set; }
    public CountryGroupListEntry Country { get; set; }
}
